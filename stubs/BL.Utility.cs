// Stand-in for the host's utility library (BL.Utility): logging, property names and hex conversion.
using System;
using System.Linq.Expressions;

namespace BL.Utility
{
    public static class LogManager
    {
        public static ILog GetLogger(string name)
        {
            return new ConsoleLog(name);
        }
    }

    public interface ILog
    {
        void Error(object message);
    }

    public class ConsoleLog : ILog
    {
        private readonly string _name;

        public ConsoleLog(string name)
        {
            _name = name;
        }

        public void Error(object message)
        {
            Console.Error.WriteLine("ERROR [" + _name + "] " + message);
        }
    }

    public static class PropertyHelper
    {
        public static string GetPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            return ((MemberExpression)propertyExpression.Body).Member.Name;
        }
    }

    public static class DataCvt
    {
        public static string ConvertByteArrayToHexString(byte[] data)
        {
            return data == null ? string.Empty : Convert.ToHexString(data);
        }

        public static void ConvertHexStringToByteArray(string hex, out byte[] data)
        {
            data = Convert.FromHexString(hex ?? string.Empty);
        }
    }
}
