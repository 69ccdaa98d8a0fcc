/*
 * Walks every element of an array of any rank, passing the callback the array and its current
 * index vector. ArrayTraverse advances that vector like an odometer, with the first dimension
 * changing fastest. The same int[] is passed each time and changed in place, so a callback must
 * copy it to keep it.
 */
using System.Runtime.CompilerServices;
using System;
using System.Linq.Expressions;

namespace System.ArrayExtensions 
{
    public static class ArrayExtensions 
    {
        public static void ForEach (this Array array, Action<Array, int[]> action) {
            if (array.LongLength == 0) return;
            ArrayTraverse walker = new ArrayTraverse(array);
            do action(array, walker.Position);
            while (walker.Step());
        }    
    }   

    internal class ArrayTraverse 
    {
        public int[] Position;
        private int[] maxLengths;
        
        public ArrayTraverse(Array array) 
        {
            maxLengths = new int[array.Rank];
            for (int i = 0; i < array.Rank; ++i) 
            {
                maxLengths[i] = array.GetLength(i) - 1;
            }
            Position = new int[array.Rank];
        }
        
        /// <summary>
        /// For a 2 by 3 array the order is (0,0), (1,0), (0,1), (1,1), (0,2), (1,2), and then Step
        /// returns false.
        /// </summary>
        public bool Step() 
        {
            for (int i = 0; i < Position.Length; ++i) 
            {
                if (Position[i] < maxLengths[i]) 
                {
                    Position[i]++;
                    for (int j = 0; j < i; j++) 
                    {
                        Position[j] = 0;
                    }
                    return true;
                }
            }
            return false;
        }
    }
}
