/*
 * Collects static helpers that convert values without throwing, turn objects into bytes or XML and
 * back, swap values, test counters, compare arrays and objects, and probe types for interfaces or
 * a Mono runtime. Most conversions funnel into the three-argument CTypeTry, which calls Visual
 * Basic's ToGenericParameter and substitutes a caller-supplied or default(T) value when that call
 * throws. The byte and XML readers pass their deserialized object through CTypeTryDefault in the
 * same way. ObjectsAreEqual hands arrays to CompareArrays, and HasInterface uses the private
 * InterfaceFilter as its reflection filter. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace VALSALOR.Tools {
    /// <summary>
    /// Holds only static members and no fields, so the helpers can be called in any order without
    /// setup.
    /// </summary>
    public sealed class JF_Tools
    {
        public static System.Guid JF_GuidNull()
        {
            // A new Guid is parsed from the fixed string on every call rather than cached in a
            // field.
            System.Guid nullGuid = new System.Guid("00000000-0000-0000-0000-000000000000");
            return nullGuid;
        }

#region "Generic used to circumvent lack-of-automatic-casting issue when using IIf(...)"
        /// <summary>
        /// Both truePart and falsePart are ordinary arguments, so each is evaluated before the call
        /// no matter which one is returned; the generic T gives the result the caller's type with
        /// no cast.
        /// </summary>
        public static T IIfG<T>(bool expression, T truePart, T falsePart)
        {
            if (expression)
                return truePart;
            else
                return falsePart;
        }
#endregion //"Generic used to circumvent lack-of-automatic-casting issue when using IIf(...)"
#region "CType 'TryParse' methods"
        /// <summary>
        /// Try CType DataRowColumnError with DefaultValue. 
        /// Returns DefaultValue if ItemPropertyValue is not convertible.
        /// Does not throw errors for anything that can happen...?.
        /// </summary>
        /// <remarks>
        /// ItemPropertyValue must be = to the name/text of an item/prop in the "Columns" collection 
        /// in the Windows DataGridView for which we are trying to populate.
        /// </remarks>
        public static t CTypeTryDataRowGetItemValue<t>(System.Data.DataRow DataRowIn, string ItemColName, t DefaultValue)
        {
            try
            {
                // The cell is turned into text with ToString before conversion, so a numeric
                // column is parsed from its string form; an unknown column name makes the DataRow
                // indexer throw inside the try, which also yields DefaultValue. Example: a cell
                // holding 42 with t = int converts through "42" to 42.
                return CTypeTryDefault(DataRowIn[ItemColName].ToString(), ref DefaultValue);
            }
            catch (Exception)
            {
                return DefaultValue;
            }
        }
        /// <summary>
        /// Will not throw error..., but with no explanation why it could not be parsed..?
        /// </summary>
        public static T CTypeTryDefault<T>(object value, ref T DefaultValue)
        {
            T ValueToReturn_out = default(T);
            // DefaultValue travels by ref but is never reassigned here, so the caller's variable
            // is left as it was; on failure that same fallback is returned.
            if (CTypeTry(value, DefaultValue, ref ValueToReturn_out) == true)
                return ValueToReturn_out;
            else
                return DefaultValue;
        }

        /// <summary>
        /// Will not throw error..., but with no explanation why it could not be parsed..?
        /// </summary>
        public static T CTypeTry<T>(object value)
        {
            T ValueToReturn_out = default(T);
            // Unlike CTypeTryDefault, the fallback here is always default(T), e.g. 0 for int or
            // null for string.
            if (CTypeTry(value, ref ValueToReturn_out) == true)
                return ValueToReturn_out;
            else
                return default(T);
        }


        /// <summary>
        /// Will not throw error..., but with no explanation why it could not be parsed..?
        /// </summary>
        public static bool CTypeTry<T>(object value, ref T retValue)
        {
            T myDefaultValue = default(T);
            // Delegates with default(T) as the fallback, so on failure retValue is overwritten
            // with default(T) rather than keeping what the caller passed in.
            return CTypeTry(value, myDefaultValue, ref retValue);
        }
        /// <summary>
        /// Will not throw error..., but with no explanation why it could not be parsed..?
        /// </summary>
        public static bool CTypeTry<t>(object value, t DefaultValue, ref t retValue)
        {
            bool rtn;
            try
            {
                // ToGenericParameter applies Visual Basic conversion rules, so for example the
                // string "12" converts to int 12, while "abc" throws and lands in the catch.
                retValue = Microsoft.VisualBasic.CompilerServices.Conversions.ToGenericParameter<t>(value);
                rtn = true;
            }
            catch (Exception)
            {
                retValue = DefaultValue;
                rtn = false;
            }
            return rtn;
        }

        /// <summary>
        /// Converts value to t and reports "OK" only when the converted result has the same hash
        /// code as ValueToReturnOk; the ref argument is only read, never written. Example: value
        /// "7" with ValueToReturnOk 7 gives "OK", while "8" gives "ERR". A failed conversion, or a
        /// null ValueToReturnOk whose GetHashCode throws, also gives "ERR".
        /// </summary>
        public static string CType_To_OkErr<t>(object value, ref t ValueToReturnOk)
        {
            try
            {
                int MyValueToReturn_okHashCode = ValueToReturnOk.GetHashCode();
                t tmpValueToReturn = Microsoft.VisualBasic.CompilerServices.Conversions.ToGenericParameter<t>(value);
                if (MyValueToReturn_okHashCode == tmpValueToReturn.GetHashCode())
                    return "OK";
                else
                    return "ERR";
            }
            catch (Exception)
            {
                return "ERR";
            }
        }





        #endregion //CType 'TryParse' methods
        /// <summary>
        /// Case-sensitive shorthand for the three-argument overload.
        /// </summary>
        public static bool EnumTryParse<TEnum>(string value, ref TEnum result) where TEnum : struct
        {
            return EnumTryParse(value, false, ref result);
        }
        public static bool EnumTryParse<TEnum>(string value, bool ignoreCase, ref TEnum result) where TEnum : struct
        {
            try
            {
                // Enum.Parse accepts a member name, a comma-separated list of names, or a numeric
                // string; a null, empty or unknown name throws, and the method then returns false
                // with result left untouched. Example: with ignoreCase true, "monday" parses to
                // DayOfWeek.Monday.
                object tmpResult = Enum.Parse(typeof(TEnum), value, ignoreCase);
                result = Microsoft.VisualBasic.CompilerServices.Conversions.ToGenericParameter<TEnum>(tmpResult);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }












        /// <summary>
        /// Converts an object to a binary array
        /// </summary>
        /// <typeparam name="t">The type of the object to convert</typeparam>
        /// <param name="value">The object to convert to a binary payload</param>
        /// <returns>A binary representation of the object</returns>
        /// <remarks>See the <see cref="ObjectFromBytes" /> function to perform the opposite action</remarks>
        public static byte[] ObjectToBytes<t>(t value)
        {
            // Serializes with BinaryFormatter into a MemoryStream, then copies all of it into an
            // array of exactly S.Length bytes; a type not marked serializable makes Serialize
            // throw, and the method then returns null instead of raising.
            System.Runtime.Serialization.IFormatter F = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            System.IO.Stream S = new System.IO.MemoryStream();

            try
            {
                F.Serialize(S, value);
                int Length = (int)S.Length;
                Byte[] Bytes = new Byte[Length];
                // After Serialize the position sits at the end of the stream, so it must be moved
                // back to the start or Read would copy nothing.
                S.Seek(0, System.IO.SeekOrigin.Begin);
                S.Read(Bytes, 0, Length);
                return Bytes;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static t ObjectFromBytes<t>(Byte[] bytes)
        {
            System.Runtime.Serialization.IFormatter F = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            try
            {
                // A null array makes the MemoryStream constructor throw, which, like any
                // unreadable payload, ends in default(t).
                System.IO.Stream S = new System.IO.MemoryStream(bytes);
                Object tmpObj = F.Deserialize(S);
                t defaultValue = default(t);
                // The deserialized object is converted rather than cast, so a payload of another
                // type that cannot convert to t gives default(t) instead of an exception.
                return CTypeTryDefault(tmpObj, ref defaultValue);
            }
            catch (Exception)
            {
                return default(t);
            }
        }

        /// <summary>
        /// Converts an object to its XML representation
        /// </summary>
        /// <typeparam name="t">The type of the object to convert</typeparam>
        /// <param name="value">The object to convert to XML</param>
        /// <returns>The XML representation of the object</returns>
        /// <remarks>See the <see cref="ObjectFromXml" /> function to perform the opposite action</remarks>
        public static string ObjectToXml<t>(t value)
        {
            // There is no try block here: unlike ObjectFromXml, a type XmlSerializer cannot
            // handle, such as one without a public parameterless constructor, makes this method
            // throw to the caller.
            XmlSerializer S = new XmlSerializer(typeof(t));
            TextWriter W = new StringWriter();
            S.Serialize(W, value);
            return W.ToString();
        }
        public static t ObjectFromXml<t>(string xmlString)
        {
            XmlSerializer S = default(XmlSerializer);
            TextReader R = default(TextReader);
            try
            {
                S = new XmlSerializer(typeof(t));
                R = new StringReader(xmlString);
                object value = S.Deserialize(R);
                t defaultValue = default(t);
                // Malformed XML or a root element that does not match t is caught below and turns
                // into default(t).
                return CTypeTryDefault(value, ref defaultValue);
            }
            catch (Exception)
            {
                return default(t);
            }
        }


        /// <summary>
        /// Flips/Swaps two values.
        /// </summary>
        /// <typeparam name="T">The type of the value to convert</typeparam>
        /// <param name="in1">Input/Output value 1.</param>
        /// <param name="in2">Input/Output value 2.</param>
        /// <remarks>Can also be used for TimeSpan values obviously</remarks>
        /// <seealso cref="ValueFlip_Int" />
        /// <seealso cref="ValueFlip_Date" />
        public static void ValueFlip<T>(ref T in1, ref T in2)
        {
            // Both arguments are ref, so the swap is seen by the caller; holding in2 in a
            // temporary first keeps its value from being lost when it is overwritten.
            T tmpValue = in2;
            in2 = in1;
            in1 = tmpValue;
        }
        [Obsolete("Replace with generic ValueFlip(Of T)")]
        public static void ValueFlip_Int(ref int Int1, ref int Int2)
        {
            int tmpValue = Int2;
            Int2 = Int1;
            Int1 = tmpValue;
        }
        [Obsolete("Replace with generic ValueFlip(Of T)")]
        public static void ValueFlip_Date(ref System.DateTime DateTime1, ref System.DateTime DateTime2)
        {
            System.DateTime tmpValue = DateTime2;
            DateTime2 = DateTime1;
            DateTime1 = tmpValue;
        }

        public static System.Collections.Generic.List<string> FileToStringArray(string FileToRead_DPNE)
        {
            // Reading and splitting are left to JF_FileProcessing_cls; FileReadAllText runs on the
            // same instance before its ListOfString is returned.
            JF_ToolsFile.JF_FileProcessing_cls myFileProcessor = new JF_ToolsFile.JF_FileProcessing_cls(FileToRead_DPNE);
            myFileProcessor.FileReadAllText();
            return myFileProcessor.ListOfString;
        }
        public static System.Collections.Generic.List<string> FileToStringArray(string FileToRead_DPNE, System.Text.Encoding Encoding_in)
        {
            JF_ToolsFile.JF_FileProcessing_cls myFileProcessor = new JF_ToolsFile.JF_FileProcessing_cls(FileToRead_DPNE);
            // Same as the single-argument overload except that the encoding is handed on to
            // FileReadAllText.
            myFileProcessor.FileReadAllText(Encoding_in);
            return myFileProcessor.ListOfString;
        }


        /// <summary>
        /// Toggles a Boolean value between True- False. Or visa versa.
        /// </summary>
        public static bool BooleanTrueFalseToggle(bool TrueFalse)
        {
            if (TrueFalse == true)
                return false;
            else
                return true;
        }


        /// <summary>
        /// Kludgy way to simulate the "Is we the "n-th" time that a function/sub has beencalled?" possibilities that goto/labels make so eaisy in other langs.
        /// E.g. this allows an easy way to do something "Every 2down to 1) sequentially", somwehere 
        /// in a function that gets called iteratively, among other scenarios...?
        /// </summary>
        public static bool EveryTimeDoEvaluate(Int64 CurrentN, Int64 TrueEveryNTimes, params Int64[] TrueIfEqual)
        {
            bool tmpretdat = false;

            // Returns true at the first value for which the single-value overload is true and
            // stops there. With no extra values only the interval counts: true when CurrentN is a
            // multiple of TrueEveryNTimes.
            if (TrueIfEqual.Length == 0)
                return CurrentN % TrueEveryNTimes == 0;
            foreach (var TrueIfEqualEnumValue in TrueIfEqual)
            {
                tmpretdat = EveryTimeDoEvaluate(CurrentN, TrueEveryNTimes, TrueIfEqualEnumValue);
                if (tmpretdat)
                    break;
            }
            return tmpretdat;
        }
        //The TrueIfEqual param is "ParamArray", used as follows:   Result = EveryTimeDoEvaluate(9, 50, 2) , 
        //   or can specify multiple values, 'separated by commas' as:  EveryTimeDoEvaluate(9, 50, 2, 14) , 
        //   or an empty array as:   EveryTimeDoEvaluate(9, 50) 
        public static bool EveryTimeDoEvaluate(Int64 CurrentN, Int64 TrueEveryNTimes, Int64 TrueIfEqual)
        {
            // A match with TrueIfEqual gives true whatever the interval is.
            if ((CurrentN == TrueIfEqual))
                return true;
            // Compares the real quotient with the truncated integer quotient; they agree only when
            // CurrentN is an exact multiple. Example: 100/50 gives 2.0 and 2, so true; 9/50 gives
            // 0.18 and 0, so false; 0 counts as a multiple. A TrueEveryNTimes of 0 makes the
            // integer division throw DivideByZeroException.
            if (((double)CurrentN / (double)TrueEveryNTimes == CurrentN / TrueEveryNTimes))
                return true;
            return false;
        }

        /// <summary>
        /// Determines whether this Type implements a given Interface Type
        /// </summary>
        public static bool HasInterface(System.Type type, System.Type interfaceType)
        {
            // FindInterfaces walks every interface the type implements, inherited ones included,
            // and keeps those the filter accepts; InterfaceFilter accepts only exact Type
            // equality, so passing a class instead of an interface yields false.
            System.Reflection.TypeFilter typeFilter = new System.Reflection.TypeFilter(InterfaceFilter);
            System.Type[] interfaces = type.FindInterfaces(typeFilter, interfaceType);
            return (interfaces.Length > 0);
        }

        /// <summary>
        /// Determines whether this object implements a given Interface Type
        /// </summary>
        public static bool HasInterface(object obj, Type interfaceType)
        {
            // A null obj throws NullReferenceException at GetType.
            return HasInterface(obj.GetType(), interfaceType);
        }

        /// <summary>
        /// Compares 2 arrays for equality
        /// </summary>
        /// <remarks>The arrays must be of the same type</remarks>
        public static bool CompareArrays(System.Array array1, Array array2)
        {
            if ((array1 == null) && (array2 == null))
                return true;
            //Two nothings are the same
            if ((array1 == null))
                return false;
            //one only is nothing
            if ((array2 == null))
                return false; //one only is nothing
            // Runtime types must match exactly: an int[] and a long[] holding the same numbers
            // compare unequal.
            if ((array1.GetType() != array2.GetType()))
                return false;
            //array of the same type only
            if ((array1.Length == array2.Length))
            {
                //Check for equality
                int Index = 0;
                for (Index = 0; Index <= array1.Length - 1; Index++)
                {
                    // Elements are compared with Equals, so nested arrays match only when they are
                    // the same instance; two null elements match. GetValue(int) works only on
                    // one-dimensional arrays; a multi-dimensional array throws ArgumentException.
                    if (!object.Equals(array1.GetValue(Index), array2.GetValue(Index)))
                        return false;
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Compares 2 objects for equality.
        /// </summary>
        /// <param name="obj1">The first object to compare</param>
        /// <param name="obj2">The second object to compare</param>
        /// <returns>True if both objects are equal</returns>
        public static bool ObjectsAreEqual(object obj1, object obj2)
        {
            if ((obj1 == null) && (obj2 == null))
                return true;
            //Two nothings are the same
            if ((obj1 == null))
                return false;
            //one only is nothing
            if ((obj2 == null))
                return false; //one only is nothing
            // The same reference returns true before the type test and any element walk.
            if ((object.ReferenceEquals(obj1, obj2)))
                return true;
            if (obj1.GetType() != obj2.GetType())
                return false;
            // Arrays go element by element because Equals on two distinct arrays only tests
            // reference identity.
            if ((Microsoft.VisualBasic.Information.IsArray(obj1)))
                return CompareArrays((Array)obj1, (Array)obj2);

            //Normal comparison method
            return obj1.Equals(obj2);
        }

        /// <summary>
        /// Are we running the application from inside the Mono run-time?
        /// </summary>
        public static bool IsRunningInMono()
        {
            // The Mono.Runtime type is present only inside the Mono runtime; passing false makes
            // GetType return null instead of throwing when it is absent.
            System.Type mType = System.Type.GetType("Mono.Runtime", false);
            return (mType != null);
        }

        private static bool InterfaceFilter(System.Type typeObj, object criteriaObj)
        {
            // Matches the TypeFilter delegate signature; criteriaObj is the interfaceType passed
            // to FindInterfaces.
            return typeObj.Equals((System.Type)criteriaObj);
        }

    }
}
