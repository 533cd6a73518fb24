/*
 * Contract that hands out an IPersistencer of type t for the save target named by a Uri.
 */
using System;

namespace VALSALOR.Tools.Persistencer.Contract
    {
    public interface IPersistencerFactory<t>
        {
        IPersistencer<t> GetPersistencer ( Uri ForThisSaveTarget );

        }
    } // end of namespace VALSALOR.Tools.Persistencer.Contract
