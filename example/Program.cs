/*
 * Builds two lists of segments, called free and relocated, hands them with the same Access to a
 * ToolApplication, and prints each address and length that GetFreeSpaces returns in hex. Each
 * segment is an empty ObjectBase whose address and length are kept by the "Address" and "Length"
 * accessors of that Access, not in the object itself.
 */
using System;
using System.Collections.Generic;
using TorneTec.DataAccessInterface.Common;
using TorneTec.Hbc.Data;
using torneTec.EIF.Tools.Application;

namespace Example
{
    class Program
    {
        // the host's part: hands the tool its data management and the segments
        static void Main()
        {
            Access access = new Access();

            List<IObjectBase> freeSegments = Segments(access, 0x1000, 0x1000, 0x4000, 0x2000);
            List<IObjectBase> relocatedSegments = Segments(access, 0x1800, 0x200, 0x4000, 0x800, 0x5000, 0x1000);

            ToolApplication tool = new ToolApplication(access, new object[] { freeSegments, relocatedSegments });

            foreach (KeyValuePair<UInt64, UInt64> space in tool.GetFreeSpaces())
            {
                Console.WriteLine("0x{0:X} 0x{1:X}", space.Key, space.Value);
            }
        }

        // makes a segment for each pair of address and length
        static List<IObjectBase> Segments(Access access, params UInt64[] addressesAndLengths)
        {
            // Both accessors are fetched once, before the loop; asking for the same name on the
            // same Access gives back the same accessor, so the values set here can be read again
            // by that name.
            IDataAccessor<UInt64> datAddress = access.DataAspect.GetDataAccessor<UInt64>("Address");
            IDataAccessor<UInt64> datLength = access.DataAspect.GetDataAccessor<UInt64>("Length");
            List<IObjectBase> segments = new List<IObjectBase>();

            // Reads the numbers two at a time; an odd count makes addressesAndLengths[i + 1] throw
            // IndexOutOfRangeException on the last pair.
            for (int i = 0; i < addressesAndLengths.Length; i += 2)
            {
                ObjectBase segment = new ObjectBase();
                datAddress.SetValue(segment, addressesAndLengths[i]);
                datLength.SetValue(segment, addressesAndLengths[i + 1]);
                segments.Add(segment);
            }

            return segments;
        }
    }
}
