/*
 * Exception type that passes its message on to System.Exception.
 */
using System;

namespace FenreLin.BData
{
    public class ReadDataException : System.Exception
    {
        public ReadDataException(DataReader dataReader, string message)
            : base(message)
        { }
    }
}
