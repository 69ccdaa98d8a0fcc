/*
 * Compares objects by identity, ignoring any overridden Equals, and hashes with
 * RuntimeHelpers.GetHashCode, so distinct objects with equal values stay separate keys.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.ArrayExtensions;
using System.Linq.Expressions;

namespace System 
{
    public class ReferenceEqualityComparer : EqualityComparer<Object> 
    {
        public override Boolean Equals(Object x, Object y) 
        {
            return ReferenceEquals(x,y);
        }
        
        public override Int32 GetHashCode(Object obj) 
        {
            if(obj == null) return 0;
            return RuntimeHelpers.GetHashCode(obj);
        }
    }
}
