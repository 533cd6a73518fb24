namespace VALSALOR.Tools
    {
    /// <summary>
    /// Null helpers that treat both null and DBNull.Value as null.
    /// </summary>
    public static class JF_NullValues_NZ
        {
        public class NullValues
            {

            /// <summary>
            ///     NULL-Value Management - Return Object
            ///
            ///      Return Object_r_p, if Object_p is NULL, otherwise Object_p
            /// </summary>
            public static object Nz ( object Object_p, object Object_r_p )
                {

                if ( IsNull ( Object_p ) )
                    return Object_r_p;
                else
                    return Object_p;

                }


            /// <summary>
            ///     NULL-Value Management - Return t-Object
            ///
            ///     Return Object_r_p, if Object_p is NULL, otherwise Object_p
            /// </summary>
            public static t Nz<t> ( object Object_p, t Object_r_p )
                {

                // A non-null value is converted to t. The fallback is passed by ref so the
                // conversion can return it when the value cannot be converted.
                if ( IsNull ( Object_p ) )
                    return Object_r_p;
                else
                    return JF_Tools.CTypeTryDefault<t> ( Object_p, ref Object_r_p );

                }



            /// <summary>
            ///     ...  Determine if Argument 'Object_p' is null
            ///     ...  Kontrolliert ob das Objekt (z.B. Datbanken-Attribut) NULL ist
            /// </summary>
            public static bool IsNull ( object Object_p )
                {

                // DBNull counts as null, so database fields with no value take the fallback.
                return Object_p == null ? true : ( Object_p.Equals ( System.DBNull.Value ) ? true : false );

                }


            }
        }
    } // end of namespace VALSALOR.Tools
