/*
 * Reports whether an enum value's field, found by the name its ToString gives, carries
 * ObsoleteAttribute.
 */
using System;

public class EnumTools
{
    public static bool IsObsolete(Enum value)
    {
        ObsoleteAttribute[] attribs = (ObsoleteAttribute[])((value.GetType().GetField(value.ToString())).GetCustomAttributes(typeof(ObsoleteAttribute), false));
        return attribs != null && attribs.Length > 0;
    }
}
