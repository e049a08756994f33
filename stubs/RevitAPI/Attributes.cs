// Stand-in for Revit's API (RevitAPI.dll): the attribute and the exception the add-in names.
using System;

namespace Autodesk.Revit
{
    namespace Attributes
    {
        public enum TransactionMode
        {
            Manual
        }

        [AttributeUsage(AttributeTargets.Class)]
        public class TransactionAttribute : Attribute
        {
            public TransactionAttribute(TransactionMode mode)
            {
            }
        }
    }

    namespace Exceptions
    {
        public class OperationCanceledException : Exception
        {
        }
    }
}
