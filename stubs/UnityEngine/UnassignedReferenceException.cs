// Stand-in for UnityEngine.UnassignedReferenceException (Unity engine): thrown for a reference that was never set.
using System;

namespace UnityEngine
{
    public class UnassignedReferenceException : SystemException
    {
        public UnassignedReferenceException(string message) : base(message)
        {
        }
    }
}
