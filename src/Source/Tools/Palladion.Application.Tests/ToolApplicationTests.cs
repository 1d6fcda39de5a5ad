/*
 * Tests ToolApplication with segments built through one Access field, which xUnit creates anew for
 * each test. The first test checks that relocated segments are cut out of the free spaces. The
 * second checks that arguments matching no schema make the constructor throw
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorneTec.DataAccessInterface.Common;
using TorneTec.Hbc.Data;
using Xunit;

namespace torneTec.EIF.Tools.Application.Tests
{
    public class ToolApplicationTests
    {
        private Access access = new Access();

        private IObjectBase Segment(UInt64 address, UInt64 length)
        {
            ObjectBase segment = new ObjectBase();
            access.DataAspect.GetDataAccessor<UInt64>("Address").SetValue(segment, address);
            access.DataAspect.GetDataAccessor<UInt64>("Length").SetValue(segment, length);
            return segment;
        }

        [Fact]
        public void GetFreeSpacesCutsRelocatedSegmentsOutOfFreeSpaces()
        {
            // The free segments are not in address order, yet the expected string is, so the test
            // also checks the order of the returned entries.
            IObjectBase[] free = { Segment(0x5000, 0x1000), Segment(0x1000, 0x1000), Segment(0x7000, 0x100), Segment(0x3000, 0x1000) };
            IObjectBase[] relocated =
            {
                Segment(0x5C00, 0x400), // at the end
                Segment(0x1A00, 0x200), // in the middle, a second time
                Segment(0x3000, 0x200), // at the start
                Segment(0x7000, 0x100), // filling one exactly
                Segment(0x1400, 0x400), // in the middle
                Segment(0x9000, 0x10)   // inside none
            };

            Dictionary<UInt64, UInt64> spaces = new ToolApplication(access, new object[] { free, relocated }).GetFreeSpaces();

            // Worked through: 1000+1000 less 1400+400 and 1A00+200 leaves 1000:400, 1800:200 and
            // 1C00:400; 3000+1000 less its first 200 leaves 3200:E00; 5000+1000 less 5C00+400
            // leaves 5000:C00; 7000:100 is used up and leaves nothing.
            Assert.Equal("1000:400 1800:200 1C00:400 3200:E00 5000:C00",
                string.Join(" ", spaces.Select(o => o.Key.ToString("X") + ":" + o.Value.ToString("X"))));
        }

        [Fact]
        public void ArgumentsMeetingNoSchemaAreRefused()
        {
            IObjectBase[] segments = { Segment(0x1000, 0x1000) };

            // One list alone and a list followed by a string are both refused.
            Assert.Throws<NotSupportedException>(() => new ToolApplication(access, new object[] { segments }));
            Assert.Throws<NotSupportedException>(() => new ToolApplication(access, new object[] { segments, "segments" }));
        }
    }
}
