/*
 * Holds a command's parsed parameters keyed by name. The indexer returns null for unknown names,
 * and TryGet falls back to a default when a name is absent or its raw value is empty.
 */
using System.Collections.Generic;

public class CommandParameters
{
	//-------------------------------------------------------------------------
	public CommandParameters()
	{
	}

	public CommandParameter this[string identifier]
	{
		get
		{ 
			CommandParameter result = null;
			if(m_parametersByID.TryGetValue(identifier, out result))
				return result;

			return null;
		}

		set { Set(identifier,value); }
	}

	public T TryGet<T>(string parameterName, T defaultValue)
	{
		// Goes through Contains, so a parameter that exists but has a null or empty raw value
		// still yields defaultValue.
		return Contains(parameterName) ? this[parameterName].ValueAs<T>() : defaultValue ;
	}
	
	public bool Contains(string parameterName)
	{ 
		return m_parametersByID.ContainsKey(parameterName) && !string.IsNullOrEmpty(m_parametersByID[parameterName].RawValue);
	}

	//-------------------------------------------------------------------------
	public void Set(string alias, CommandParameter value)
	{
		// Dictionary.Add throws on a name that is already present, so assigning the same name
		// twice through the indexer throws instead of overwriting.
		m_parametersByID.Add(alias, value);
	}

	Dictionary<string, CommandParameter> m_parametersByID = new Dictionary<string, CommandParameter>();
}
