using System;

/// <summary>
/// Marks a field whose Inspector button calls the named method of its component.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class ExposedMethodAttribute : Attribute
{
    public string MethodName { get; private set; }

    public ExposedMethodAttribute(string methodName)
    {
        MethodName = methodName;
    }
}
