/*
 * Generic contract to load, save, or reset to defaults a given instance of type t.
 */
namespace VALSALOR.Tools.Persistencer.Contract
    {
    public interface IPersistencer<t>
        {
        void Load ( t instance );
        void Save ( t instance );
        void Defaults ( t instance );
        }
    } // end of namespace VALSALOR.Tools.Persistencer.Contract
