/*
 * Presents a sequence of appended byte arrays as one logical buffer, so data can be read and
 * searched across array boundaries without joining the arrays. Add and AddByteArrs append whole
 * arrays. CutFront and CutFirstByteArr discard data at the front, using the shared startIndex
 * offset into the first array so that a partly consumed array need not be copied. Every mutator
 * keeps the length field in step. The readers (the indexer, ToBytes and IndexOf) take positions
 * relative to the first unconsumed byte and turn them into an array and an offset by subtracting
 * array lengths in turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelriFen.NetWork
{
    public class CusByteArray
    {
        public CusByteArray()
        { 

        }
        /// <summary>
        /// Arrays in logical order, held by reference rather than copied.
        /// </summary>
        List<byte[]> list = new List<byte[]>();
        /// <summary>
        /// Number of bytes at the front of list[0] that have already been cut, so logical position
        /// 0 is list[0][startIndex].
        /// </summary>
        int startIndex = 0;
        /// <summary>
        /// Logical byte count, excluding the cut prefix; each mutator updates it instead of
        /// recomputing it.
        /// </summary>
        int length = 0;

        /// <summary>
        /// Recomputes the logical length: the first array contributes only the bytes after
        /// startIndex, and the rest contribute their full length.
        /// </summary>
        private int GetLength()
        {
            int len = 0;
            for (int i = 0; i < list.Count ; i++)
            {
                if (i == 0)
                {
                    len = list[i].Length-startIndex;
                }
                else
                {
                    len += list[i].Length;
                }
            }
            return len;
        }

        /// <summary>
        /// Maps a logical position to an array and an offset within it by adding the cut prefix,
        /// then subtracting whole array lengths until the remainder fits. Example: with lengths
        /// [4,6] and startIndex 1, position 5 becomes 6, then 2, giving arrIndex 1 and index 2. A
        /// position past the end leaves arrIndex equal to list.Count.
        /// </summary>
        private void indexOfArrIndexAndIndex(int startIndex, ref int arrIndex, ref int index)
        {
            int tmpOffset = this.startIndex + startIndex;
            int i = 0;
            for (i = 0; i < list.Count; i++)
            {
                if (tmpOffset < list[i].Length)
                    break;
                tmpOffset -= list[i].Length;
            }
            arrIndex = i;
            index = tmpOffset;
        }

        public int Length 
        {
            get {
                return length;
            }
        }

        public void Add(byte[] arr)
        {
            list.Add(arr);
            length += arr.Length;
        }

        /// <summary>
        /// Drops arrays that are entirely consumed and leaves startIndex inside the first surviving
        /// array. Example: with lengths [4,6], startIndex 1 and length 9, CutFront(5) gives 6,
        /// which is not below 4, so it leaves 2, which fits in the second array; one array is
        /// removed, startIndex becomes 2 and length becomes 4.
        /// </summary>
        public void CutFront(int len)
        {
            if (len < length)
            {
                int cutFrontLen = startIndex + len;
                int i = 0;
                for (i = 0; i < list.Count; i++)
                {
                    if (cutFrontLen < list[i].Length)
                    {
                        startIndex = cutFrontLen;
                        break;
                    }
                    else
                    { 
                        cutFrontLen-=list[i].Length;
                    }
                }
                for (int j = 0; j < i; j++)
                    list.RemoveAt(0);
                length -= len;
            }
            else
            {
                // Cutting as much as is held, or more, empties the buffer without walking the
                // arrays.
                startIndex = 0;
                length = 0;
                list.Clear();
            }
        }

        /// <summary>
        /// Removes the first array whole, even if only part of it was cut, then recomputes length
        /// from the remaining arrays at full size.
        /// </summary>
        public void CutFirstByteArr()
        {
            list.RemoveAt(0);
            startIndex = 0;
            length = 0;
            foreach (byte[] arr in list)
                length += arr.Length;
        }



        public void Clear()
        {
            startIndex = 0;
            length = 0;
            list.Clear();
        }

        /// <summary>
        /// Returns null when the requested range runs past the logical end; otherwise copies byte
        /// by byte and moves to the next array when one is exhausted.
        /// </summary>
        public byte[] ToBytes(int startIndex,int count)
        { 
            if(startIndex+count>length)
                return null;
            byte[] srcArr = new byte[count];
            int srcArrIndex = 0;
            int valueIndex = -1;
            int listIndex = 0;
            indexOfArrIndexAndIndex(startIndex,ref listIndex,ref valueIndex);
            while(listIndex<list.Count && valueIndex< list[listIndex].Length  && srcArrIndex<count)
            {
                srcArr[srcArrIndex] = list[listIndex][valueIndex];
                srcArrIndex++;
                valueIndex++;
                if(valueIndex>=list[listIndex].Length)
                {
                    listIndex++;
                    valueIndex = 0;
                }
            }
            return srcArr;
        }

        public byte this[int index]
        {
            // A position past the end yields 0 instead of throwing.
            get {
                byte ret = 0;
                int offset = this.startIndex + index;
                for (int i = 0; i < list.Count; i++)
                {
                    if (offset < list[i].Length)
                    {
                        ret = list[i][offset];
                        break;
                    }
                    offset -= list[i].Length;
                }
                return ret;
            }
        }

        /// <summary>
        /// Returns the logical position of the first match of arr at or after startIndex, or -1. A
        /// pattern that is not shorter than the whole buffer always gives -1.
        /// </summary>
        public int IndexOf(byte[] arr, int startIndex)
        {
            int index = -1;
            if (arr.Length < length)
            {
                int segmentLen = 0;
                int valueIndex = -1;
                int listIndex = 0;
                indexOfArrIndexAndIndex(startIndex,ref listIndex, ref valueIndex);
                int startArrIndex = -1;
                int startValueIndex = -1;
                while (segmentLen < arr.Length && listIndex < list.Count)
                {
                    while (valueIndex < list[listIndex].Length)
                    {
                        if (list[listIndex][valueIndex] == arr[segmentLen])
                        {
                            if (segmentLen == 0)
                            {
                                startArrIndex = listIndex;
                                startValueIndex = valueIndex;
                            }
                            segmentLen++;
                            if (segmentLen >= arr.Length)
                                break;
                        }
                        else
                        {
                            // When a partial match fails, the scan resumes one byte after the
                            // point where that match began, which may lie in an earlier array.
                            if (segmentLen != 0)
                            {
                                segmentLen = 0;
                                listIndex = startArrIndex;
                                valueIndex = startValueIndex;
                            }
                        }
                        valueIndex++;
                    }
                    if (segmentLen >= arr.Length)
                        break;
                    listIndex++;
                    valueIndex = 0;
                }
                // Converts the match start back to a logical position: the first array counts only
                // from startIndex, middle arrays count in full, and the start array counts up to
                // startValueIndex.
                if (segmentLen >= arr.Length)
                {
                    int tmpIndex = 0;
                    for (int i = 0; i <= startArrIndex; i++)
                    {
                        if(i == 0)
                        {
                            if (i< startArrIndex)
                                tmpIndex += list[i].Length - this.startIndex;
                            else
                                tmpIndex += startValueIndex - this.startIndex;
                        }
                        else if(i==startArrIndex)
                        {
                            tmpIndex += startValueIndex;
                        }
                        else 
                        {
                            tmpIndex += list[i].Length;
                        }
                    }
                    index = tmpIndex;
                }
            }
            return index;
        }


        /// <summary>
        /// Callers get a new list, so reordering it does not affect this buffer, but the arrays
        /// themselves are shared and the first one is returned whole, including any cut prefix.
        /// </summary>
        public List<byte[]> ByteArrs
        {
            get {
                return new List<byte[]>(list);
            }
        }

        public void AddByteArrs(List<byte[]> byteArrs)
        {
            if(byteArrs.Count>0)
            {
                foreach(byte[] buffer in byteArrs)
                {
                    // Null and empty buffers are skipped.
                    if(buffer!=null &&buffer.Length!=0)
                        Add(buffer);
                }
            }
        }
    }
}
