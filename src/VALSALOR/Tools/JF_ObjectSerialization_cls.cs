using System;
using System.IO;

namespace VALSALOR.Tools
{
    /// <summary>
    /// Reads and writes objects as XML files. Each call starts a new ReturnValues, which holds
    /// the error of a failed call.
    /// </summary>
    public class JF_ObjectSerialization_cls
    {
        public JF_Return_cls ReturnValues { get; private set; } = new JF_Return_cls();

        /// <summary>
        /// Returns default(T) when the file cannot be opened within the timeout or holds no T.
        /// </summary>
        public T ReadFromXML_DPNE<T>(string File_DPNE, TimeSpan? TimeOut_p)
        {
            ReturnValues = new JF_Return_cls();
            try
            {
                string XmlText;
                using (FileStream Stream = JF_ToolsFile.FileStreamGet(File_DPNE, FileMode.Open, FileAccess.Read, FileShare.Read, TimeOut_p))
                using (StreamReader Reader = new StreamReader(Stream))
                {
                    XmlText = Reader.ReadToEnd();
                }
                T Result = JF_Tools.ObjectFromXml<T>(XmlText);
                if (Result == null)
                {
                    ReturnValues.ErrMsg = "No " + typeof(T).Name + " in XML file: " + File_DPNE;
                }
                return Result;
            }
            catch (Exception ex)
            {
                ReturnValues.Ex = ex;
                return default(T);
            }
        }

        public void WriteToXML_DPNE<T>(T Obj_p, string File_DPNE, TimeSpan? TimeOut_p)
        {
            ReturnValues = new JF_Return_cls();
            try
            {
                // ObjectToXml declares utf-16, so the file is written in that encoding.
                string XmlText = JF_Tools.ObjectToXml(Obj_p);
                using (FileStream Stream = JF_ToolsFile.FileStreamGet(File_DPNE, FileMode.Create, FileAccess.Write, FileShare.None, TimeOut_p))
                using (StreamWriter Writer = new StreamWriter(Stream, System.Text.Encoding.Unicode))
                {
                    Writer.Write(XmlText);
                }
            }
            catch (Exception ex)
            {
                ReturnValues.Ex = ex;
            }
        }
    }
}
