/*
 * Computes which address ranges stay free once relocated segments are carved out of a set of free
 * segments. The constructor checks that the arguments match the single schema of two object
 * sequences. InitMembers then fetches the Address and Length accessors and sorts both sequences by
 * address, which GetFreeSpaces relies on. GetFreeSpaces maps each free start address to its length
 * and, for each relocated segment lying wholly inside one range, swaps that range for its nonempty
 * left and right remainders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorneTec.DataAccessInterface.Common;
using TorneTec.Hbc.Data;

namespace torneTec.EIF.Tools.Application
{
    public class ToolApplication
    {
        private TorneTec.Hbc.Data.Access dataManagement;
        private IEnumerable<IObjectBase> FreeSegments;
        private IEnumerable<IObjectBase> RelocatedSegments;
        private IDataAccessor<ulong> datAddress;
        private IDataAccessor<ulong> datLength;
        /// <summary>
        /// Each inner array lists the expected argument types in order, and the index of the
        /// matching array selects the init path; only schema 0 exists here.
        /// </summary>
        private Type[][] ArgumentSchema = new Type[][] {
            new Type[] { 
                // FreeSegments
                typeof(IEnumerable<IObjectBase>), 
                // RelocatedSegments
                typeof(IEnumerable<IObjectBase>)
            }
        };

        /// <summary>
        /// Any schema result other than 0 throws NotSupportedException, so a constructed instance
        /// always has both sequences and both accessors set.
        /// </summary>
        public ToolApplication(TorneTec.Hbc.Data.Access dataManagement, System.Collections.IList args)
        {
            this.dataManagement = dataManagement;

            int schemaIndex;

            // check whether arguments meet one of the schemes
            if ((schemaIndex = ArgumentParser.CheckArgumentSchema(args, this.ArgumentSchema)) == 0)
            {
                // schema 0
                InitMembers((IEnumerable<IObjectBase>)args[0], (IEnumerable<IObjectBase>)args[1]);
            }
            else
            {
                // Handle error
                throw new NotSupportedException();
            }
        }

        private void InitMembers(IEnumerable<IObjectBase> freeSegments, IEnumerable<IObjectBase> relocatedSegments)
        {
            datAddress = dataManagement.DataAspect.GetDataAccessor<UInt64>("Address");
            datLength = dataManagement.DataAspect.GetDataAccessor<UInt64>("Length");

            Func<IObjectBase, Object> selectorByAddress = obj => datAddress.GetValue(obj);

            // OrderBy is deferred, so sorting and the Address reads happen each time the sequences
            // are enumerated, not here.
            FreeSegments = freeSegments.OrderBy<IObjectBase, Object>(selectorByAddress);
            RelocatedSegments = relocatedSegments.OrderBy<IObjectBase, Object>(selectorByAddress);
        }

        public Dictionary<UInt64, UInt64> GetFreeSpaces()
        {
            Dictionary<UInt64, UInt64> freeSpaces = new Dictionary<UInt64, UInt64>();

            foreach (IObjectBase free in FreeSegments)
            {
                // Add throws if two free segments share a start address.
                freeSpaces.Add(datAddress.GetValue(free), datLength.GetValue(free));
            }

            foreach (IObjectBase relocated in RelocatedSegments)
            {
                UInt64 relocatedAddress = datAddress.GetValue(relocated);
                UInt64 relocatedLength = datLength.GetValue(relocated);

                UInt64? emptySpaceToBeRemoved = null, freeLeft = null, freeLeftLen = null, freeRight = null, freeRightLen = null;

                // Only the first range that fully contains the relocated segment is split; a
                // segment straddling ranges or outside all of them changes nothing. Changes are
                // applied after the loop because the dictionary cannot be modified while its keys
                // are enumerated.
                foreach (UInt64 spaceAddress in freeSpaces.Keys)
                {
                    UInt64 spaceLength = freeSpaces[spaceAddress];

                    // Example: free range 100 with length 50 and relocated 120 with length 10 give
                    // a left piece 100 with length 20 and a right piece 130 with length 20.
                    if (relocatedAddress >= spaceAddress && relocatedAddress + relocatedLength <= spaceAddress + spaceLength)
                    {
                        UInt64 leftAddress = spaceAddress;
                        UInt64 leftLength = relocatedAddress - leftAddress;
                        
                        UInt64 rightAddress = relocatedAddress + relocatedLength;
                        UInt64 rightLength = spaceAddress + spaceLength - rightAddress;
                        
                        emptySpaceToBeRemoved = spaceAddress;

                        if (leftLength != 0)
                        {
                            freeLeft = leftAddress;
                            freeLeftLen = leftLength;
                        }
                        
                        if (rightLength != 0)
                        {
                            freeRight = rightAddress;
                            freeRightLen = rightLength;
                        }

                        break;
                    }
                }

                if (emptySpaceToBeRemoved.HasValue)
                {
                    freeSpaces.Remove(emptySpaceToBeRemoved.Value);
                }

                if (freeLeft.HasValue)
                {
                    freeSpaces.Add(freeLeft.Value, freeLeftLen.Value);
                }

                if (freeRight.HasValue)
                {
                    freeSpaces.Add(freeRight.Value, freeRightLen.Value);
                }
            }

            // The result is built from the entries sorted by start address.
            return freeSpaces.OrderBy(o => o.Key).ToDictionary(o => o.Key, o => o.Value);
        }
    }
}
