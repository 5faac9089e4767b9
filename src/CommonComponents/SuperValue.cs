using System;

namespace CalroVex.CommonComponents.General
{
    /// <summary>
    /// A scalar value stored in a results file.
    /// </summary>
    public class SuperValue
    {
        private readonly object _value;

        public SuperValue(object value)
        {
            _value = value;
        }

        public bool GetBool()
        {
            return Convert.ToBoolean(_value);
        }
    }
}
