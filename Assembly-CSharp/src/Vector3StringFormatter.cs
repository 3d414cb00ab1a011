/*
 * Formats a Vector3 as x, y and z joined by Delimiter, each using the .NET "n" format with its own
 * number of decimal places.
 */
using UnityEngine;

public class Vector3StringFormatter
{
    public string Delimiter = ",";

    private int _xDecimalPlaces = 2;
    private int _yDecimalPlaces = 2;
    private int _zDecimalPlaces = 2;

    private string xFormat = "n2";
	private string yFormat = "n2";
	private string zFormat = "n2";

    public Vector3StringFormatter(int xDecimals, int yDecimals, int zDecimals)
    {
        XDecimalPlaces = xDecimals;
        YDecimalPlaces = yDecimals;
        ZDecimalPlaces = zDecimals;
    }

    public int XDecimalPlaces
    {
        get { return _xDecimalPlaces; }
        set
        {
            _xDecimalPlaces = value;
            // The setter rebuilds the format string, so 3 gives "n3". Under an English culture
            // 1234.5 then prints as 1,234.500, and its group comma looks like the default
            // Delimiter.
            xFormat = string.Format("n{0}", value);
        }
    }

	public int YDecimalPlaces
	{
		get { return _yDecimalPlaces; }
		set
		{
			_yDecimalPlaces = value;
			yFormat = string.Format("n{0}", value);
		}
	}

	public int ZDecimalPlaces
	{
		get { return _zDecimalPlaces; }
		set
		{
			_zDecimalPlaces = value;
			zFormat = string.Format("n{0}", value);
		}
	}

    public string Format(Vector3 vector)
    {
        // Delimiter is argument 3 and appears between the values; it is read on each call.
        return string.Format("{0}{3}{1}{3}{2}",
                             vector.x.ToString(xFormat),
                             vector.y.ToString(yFormat),
                             vector.z.ToString(zFormat),
                             Delimiter);
    }
}
