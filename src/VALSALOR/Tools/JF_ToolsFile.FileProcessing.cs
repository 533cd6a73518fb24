/*
 * Keeps a text file in memory as a list of lines and serves views derived from it: the full text,
 * the lines without blank ones, the lines without blank or ';'-comment lines, and those lines with
 * trailing ';' remarks cut off, plus a CSV view that splits each line into cells. The constructor
 * stores the path in FileDef, and FileReadAllText refills the list through ListOfString_AddString.
 * Each added line clears every view's processed flag, so a view is rebuilt on its next read and
 * cached after that. Read and write failures are stored in Result instead of being thrown.
 */
using Microsoft.VisualBasic;
using My = VALSALOR.MailEngine.My;
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// VALSALOR-Tools for File Processing
/// </summary>
namespace VALSALOR.Tools
{
	public sealed partial class JF_ToolsFile
	{
		/// <summary>
		/// CSV File
		/// </summary>
		public class csv_cls
		{
			public csv_cls()
			{
				csvLines = new List<csvLine_cls>();

				Clear();
			}

			public void Clear()
			{
				csvLines.Clear();
			}

			private List<csvLine_cls> _csvLines;
			public List<csvLine_cls> csvLines
			{
				get
				{
					return _csvLines;
				}
				set
				{
					_csvLines = value;
				}
			}

			/// <summary>
			/// Splits only on the separator and does not handle quotes, so "a;\"b;c\"" yields three
			/// cells; adjacent separators give empty cells, as "a;;b" gives "a", "" and "b". Each
			/// call appends one row.
			/// </summary>
			public void AddNewLine(string NewString_p, char SplitChar = ';')
			{
				csvLine_cls csvLine_Obj = new csvLine_cls();

				foreach (string CellString in NewString_p.Split(SplitChar))
				{
					csvLine_Obj.csvRowCell.Add(CellString);
				}
				csvLines.Add(csvLine_Obj);
			}

			public class csvLine_cls
			{
				public csvLine_cls()
				{
					csvRowCell = new List<string>();
					csvRowCell.Clear();
				}

				private List<string> _csvRowCell;
				public List<string> csvRowCell
				{
					get
					{
						return _csvRowCell;
					}
					set
					{
						_csvRowCell = value;
					}
				}

				/// <summary>
				/// Appends ';' after every cell, the last included, whatever separator split the
				/// row: cells "a" and "b" give "a;b;". A row with no cells gives "".
				/// </summary>
				public string csvRowCellsAsString()
				{
					string csvRowCellsAsString = "";
					foreach (string CellString in csvRowCell)
					{
						csvRowCellsAsString = csvRowCellsAsString + CellString + ";";
					}
					return csvRowCellsAsString;
				}
			}
		}

		/// <summary>
		/// VALSALOR-Tools for File Processing
		/// </summary>
		public class JF_FileProcessing_cls
		{
			/// <summary>
			/// The list, result and CSV holder are created before ResetToDefaultVaule runs, because
			/// it calls Clear on them.
			/// </summary>
			public JF_FileProcessing_cls(string file_DPNE_p)
			{
				this.FileRead_processed = false;
			
				this.FileDef = new JF_FileDef_cls();
				this.ListOfString_lp = new List<string>();
				this.Result = new JF_Return_cls();

				//CSV
				this.csv_Obj_lp = new csv_cls();
				this.csv_SplitChar = ';';


				this.FileDef.File_DPNE = file_DPNE_p;

				ResetToDefaultVaule();

			}

			/// <summary>
			/// Empties the loaded lines and CSV rows and marks every derived view stale; FileDef,
			/// Result and csv_SplitChar keep their values.
			/// </summary>
			public void ResetToDefaultVaule()
			{
				ListOfString.Clear();

				csv_Obj_lp.csvLines.Clear();

				this.FileRead_processed = false;
			
				ResetToDefaultVaule_TextLinesProcess();
			
			}

			/// <summary>
			/// A false flag makes the matching view rebuild from ListOfString on its next read;
			/// ListOfString_AddString calls this for every added line.
			/// </summary>
			public void ResetToDefaultVaule_TextLinesProcess()
			{
			
				//TextString
				this.ListOfString_TextString_processed = false;

				//LinesWithOutEmpty
				this.ListOfString_LinesWithOutEmpty_TextLines_processed = false;
				this.ListOfString_LinesWithOutEmpty_TextString_processed = false;
			
				//LinesWithOutEmptyOrCommentOut
				this.ListOfString_LinesWithOutEmptyOrCommentOut_TextLines_processed = false;			
				this.ListOfString_LinesWithOutEmptyOrCommentOut_TextString_processed = false;
			
				//LinesWithOutEmptyOrCommentOutWithOutExtendetCommentOutText
				this.ListOfString_LinesWithOutEmptyOrCommentOutWithOutExtendetCommentOutText_TextLines_processed = false;			
				this.ListOfString_LinesWithOutEmptyOrCommentOutWithOutExtendetCommentOutText_TextString_processed = false;
			
			}

			private string _StringTemp;
			public string StringTemp
			{
				get
				{
					return _StringTemp;
				}
				set
				{
					_StringTemp = value;
				}
			}

			private JF_FileDef_cls _FileDef;
			public JF_FileDef_cls FileDef
			{
				get
				{
					return _FileDef;
				}
				set
				{
					_FileDef = value;
				}
			}

			private bool FileRead_processed = false;


			//LinesWithOutEmpty
			private bool ListOfString_LinesWithOutEmpty_TextLines_processed = false;
		

			private List<string> _ListOfString_LinesWithOutEmpty_TextLines = new List<string>();
			
			/// <summary>
			/// A line counts as empty when it is "" or only whitespace, so "  \t" is dropped while
			/// " x " is kept untrimmed.
			/// </summary>
			public List<string> ListOfString_LinesWithOutEmpty_TextLines
			{
				get
				{
					if (!ListOfString_LinesWithOutEmpty_TextLines_processed)
					{
						_ListOfString_LinesWithOutEmpty_TextLines.Clear();
					
						//"(ListOfString)
						if (!(ListOfString==null))
						{
							foreach (var Text_p in ListOfString)
							{
								if (!(String.Compare(Text_p.Trim(), "")==0))
								{
									_ListOfString_LinesWithOutEmpty_TextLines.Add(Text_p);
								}
							
							}
						
						}

					
						this.ListOfString_LinesWithOutEmpty_TextLines_processed = true;
					
					}

					return  _ListOfString_LinesWithOutEmpty_TextLines;
				
				}
			}
		

			//LinesWithOutEmpty
			private bool ListOfString_LinesWithOutEmpty_TextString_processed = false;
			private string _ListOfString_LinesWithOutEmpty_TextString = "";
			
			/// <summary>
			/// Joins the filtered lines with CRLF between them and no trailing break, and TrimEnd
			/// with an empty array strips trailing whitespace: lines "a" and "b " give "a\r\nb".
			/// The string has its own flag, so it is built once after each change whichever view
			/// is read first, and later reads return the cached string.
			/// </summary>
			public string ListOfString_LinesWithOutEmpty_TextString
			{
				get
				{
					if (!ListOfString_LinesWithOutEmpty_TextString_processed)
					{
						_ListOfString_LinesWithOutEmpty_TextString = "";
						int Index = 0;
					
						for (Index = 0; Index <= ListOfString_LinesWithOutEmpty_TextLines.Count - 1; Index++)
						{
							if (Index > 0)
							{
								_ListOfString_LinesWithOutEmpty_TextString += "\r\n";
							}
							_ListOfString_LinesWithOutEmpty_TextString = _ListOfString_LinesWithOutEmpty_TextString + ListOfString_LinesWithOutEmpty_TextLines[Index];
						}
						ListOfString_LinesWithOutEmpty_TextString_processed = true;
					
					}

					return _ListOfString_LinesWithOutEmpty_TextString.TrimEnd(new char[0]);
				
				}
			}

		

			//LinesWithOutEmptyOrCommentOut
			private bool ListOfString_LinesWithOutEmptyOrCommentOut_TextLines_processed = false;
		

			private List<string> _ListOfString_LinesWithOutEmptyOrCommentOut_TextLines = new List<string>();
			
			/// <summary>
			/// Drops null lines, blank lines and lines whose first non-whitespace character is ';':
			/// "  ; note" is dropped, "key;note" is kept whole.
			/// </summary>
			public List<string> ListOfString_LinesWithOutEmptyOrCommentOut_TextLines
			{
				get
				{
					if (!ListOfString_LinesWithOutEmptyOrCommentOut_TextLines_processed)
					{
						_ListOfString_LinesWithOutEmptyOrCommentOut_TextLines.Clear();
					
						//"(ListOfString)
						if (!(ListOfString==null))
						{
							foreach (var Text_p in ListOfString)
							{
								if (!(Text_p == null) && !(String.Compare(Text_p.Trim(), "")==0) && !(Text_p.Trim().StartsWith(";")))
								{
									_ListOfString_LinesWithOutEmptyOrCommentOut_TextLines.Add(Text_p);
								}
							
							}
						
						}

					
						this.ListOfString_LinesWithOutEmptyOrCommentOut_TextLines_processed = true;
					
					}

					return  _ListOfString_LinesWithOutEmptyOrCommentOut_TextLines;
				
				}
			}

		

			//LinesWithOutEmptyOrCommentOut
			private bool ListOfString_LinesWithOutEmptyOrCommentOut_TextString_processed = false;
			private string _ListOfString_LinesWithOutEmptyOrCommentOut_TextString = "";
			
			public string ListOfString_LinesWithOutEmptyOrCommentOut_TextString
			{
				get
				{
					if (!ListOfString_LinesWithOutEmptyOrCommentOut_TextString_processed)
					{
						_ListOfString_LinesWithOutEmptyOrCommentOut_TextString = "";
						int Index = 0;
					
						for (Index = 0; Index <= ListOfString_LinesWithOutEmptyOrCommentOut_TextLines.Count - 1; Index++)
						{
							if (Index > 0)
							{
								_ListOfString_LinesWithOutEmptyOrCommentOut_TextString += "\r\n";
							}
							_ListOfString_LinesWithOutEmptyOrCommentOut_TextString = _ListOfString_LinesWithOutEmptyOrCommentOut_TextString + ListOfString_LinesWithOutEmptyOrCommentOut_TextLines[Index];
						}
						ListOfString_LinesWithOutEmptyOrCommentOut_TextString_processed = true;
					
					}

					return _ListOfString_LinesWithOutEmptyOrCommentOut_TextString.TrimEnd(new char[0]);
				
				}
			}

			//LinesWithOutEmptyOrCommentOutWithOutExtendetCommentOutText
			private bool ListOfString_LinesWithOutEmptyOrCommentOutWithOutExtendetCommentOutText_TextLines_processed = false;

			private List<string> _ListOfString_LinesWithOutEmptyOrCommentOutWithOutExtendetCommentOutText_TextLines = new List<string>();
			
			/// <summary>
			/// Reads the comment-filtered view first, which may build it. Each line gets its tabs
			/// turned into spaces, is trimmed, is cut at the first ';' and is trimmed again: "\tkey
			/// = value ; remark" becomes "key = value".
			/// </summary>
			public List<string> ListOfString_LinesWithOutEmptyOrCommentOutWithOutExtendetCommentOutText_TextLines
			{
				get
				{
					if (!ListOfString_LinesWithOutEmptyOrCommentOutWithOutExtendetCommentOutText_TextLines_processed)
					{
						_ListOfString_LinesWithOutEmptyOrCommentOutWithOutExtendetCommentOutText_TextLines.Clear();
					
						//"Extended Comment-Out are out, too.
						foreach (var Text_p in ListOfString_LinesWithOutEmptyOrCommentOut_TextLines)
						{
							_ListOfString_LinesWithOutEmptyOrCommentOutWithOutExtendetCommentOutText_TextLines.Add(Text_p.Replace("\t", " ").Trim().Split(';')[0].Trim());
                }
					
						ListOfString_LinesWithOutEmptyOrCommentOutWithOutExtendetCommentOutText_TextLines_processed = true;
					
					}

					return _ListOfString_LinesWithOutEmptyOrCommentOutWithOutExtendetCommentOutText_TextLines;
				
				}
			}

			//LinesWithOutEmptyOrCommentOutWithOutExtendetCommentOutText
			private bool ListOfString_LinesWithOutEmptyOrCommentOutWithOutExtendetCommentOutText_TextString_processed = false;
			private string _ListOfString_LinesWithOutEmptyOrCommentOutWithOutExtendetCommentOutText_TextString = "";
			
			public string ListOfString_LinesWithOutEmptyOrCommentOutWithOutExtendetCommentOutText_TextString
			{
				get
				{
					if (!ListOfString_LinesWithOutEmptyOrCommentOutWithOutExtendetCommentOutText_TextString_processed)
					{
						_ListOfString_LinesWithOutEmptyOrCommentOutWithOutExtendetCommentOutText_TextString = "";
						int Index = 0;
					
						for (Index = 0; Index <= ListOfString_LinesWithOutEmptyOrCommentOutWithOutExtendetCommentOutText_TextLines.Count - 1; Index++)
						{
							if (Index > 0)
							{
								_ListOfString_LinesWithOutEmptyOrCommentOutWithOutExtendetCommentOutText_TextString += "\r\n";
							}
							_ListOfString_LinesWithOutEmptyOrCommentOutWithOutExtendetCommentOutText_TextString = _ListOfString_LinesWithOutEmptyOrCommentOutWithOutExtendetCommentOutText_TextString + ListOfString_LinesWithOutEmptyOrCommentOutWithOutExtendetCommentOutText_TextLines[Index];
						}
						ListOfString_LinesWithOutEmptyOrCommentOutWithOutExtendetCommentOutText_TextString_processed = true;
					
					}

					return _ListOfString_LinesWithOutEmptyOrCommentOutWithOutExtendetCommentOutText_TextString.TrimEnd(new char[0]);
				
				}
			}

			private List<string> ListOfString_lp;
			public List<string> ListOfString
			{
				get
				{
					return ListOfString_lp;
				}
			}

			private bool ListOfString_TextString_processed = false;
		

			private string _ListOfString_TextString = "";
			
			/// <summary>
			/// Joins every stored line, blank and comment lines included, with CRLF and trims
			/// trailing whitespace; the result is cached until the next added line or reset, and an
			/// empty list gives "".
			/// </summary>
			public string ListOfString_TextString
			{
				get
				{
					if (!ListOfString_TextString_processed)
					{
						_ListOfString_TextString = "";
						int Index = 0;
						for (Index = 0; Index <= ListOfString.Count - 1; Index++)
						{
							if (Index > 0)
							{
								_ListOfString_TextString += "\r\n";
							}
							_ListOfString_TextString = _ListOfString_TextString + ListOfString[Index];
						}
						_ListOfString_TextString = _ListOfString_TextString.TrimEnd(new char[0]);

						ListOfString_TextString_processed = true;
					}

					return _ListOfString_TextString;
				
				}
			}

			/// <summary>
			/// Null is ignored, so FileReadAllText can pass ReadLine results straight in. On an
			/// empty file the single read returns null and nothing is stored.
			/// </summary>
			public void ListOfString_AddString(string AddTextLine_p)
			{
				if (!(AddTextLine_p == null))
				{
					ResetToDefaultVaule_TextLinesProcess();
					ListOfString.Add(AddTextLine_p);
				}
			}


			public long nLines
			{
				get
				{
					return ListOfString.Count;
				}
			}

			private JF_Return_cls _Result;
			public JF_Return_cls Result
			{
				get
				{
					return _Result;
				}
				set
				{
					_Result = value;
				}
			}


			public void FileReadAllText()
			{
				// Code page 1252 is the default encoding for this read and for the write overloads
				// below.
				FileReadAllText(Encoding.GetEncoding(1252));
			}
			/// <summary>
			/// Earlier content is discarded first, so a read replaces the lines rather than adding
			/// to them. The do-while reads at least once and stops when EndOfStream is true. On any
			/// exception the list is cleared again, so a partial read leaves no lines, the reader is
			/// closed, and the error goes into Result.
			/// </summary>
			public void FileReadAllText(Encoding Encoding_in)
			{
			
				try
				{
					ResetToDefaultVaule();
				
				
					using (var fsr = My.MyProject.Computer.FileSystem.OpenTextFileReader(FileDef.File_DPNE, Encoding_in))
					{
						do
						{
							ListOfString_AddString(fsr.ReadLine());
						}
						while (!(fsr.EndOfStream));
					}

				
					Result.ResetResultValuesToOk();
				}
				catch (Exception ex)
				{
					ResetToDefaultVaule();

					Result.ReturnBol = false;
					Result.Ex = ex;
				}
			
			}
			public void FileWriteAllText(bool AppendFile)
			{
				FileWriteAllText(FileDef.File_DPNE, ListOfString, Encoding.GetEncoding(1252), AppendFile);
			}
			public void FileWriteAllText(string File_DPNE, bool AppendFile)
			{
				FileWriteAllText(File_DPNE, ListOfString, Encoding.GetEncoding(1252), AppendFile);
			}
			/// <summary>
			/// WriteLine ends every line with a break, the last included. AppendFile_p true adds to
			/// an existing file and false overwrites it. On success Result is reset to OK. On
			/// failure the writer is closed, the loaded lines are kept and the error is stored.
			/// </summary>
			public void FileWriteAllText(string File_DPNE_p, List<string> StringList_p, Encoding Encoding_p, bool AppendFile_p)
			{
			
				try
				{
					using (var fsr = My.MyProject.Computer.FileSystem.OpenTextFileWriter(File_DPNE_p, AppendFile_p, Encoding_p))
					{
						foreach (var Text_p in StringList_p)
						{
							fsr.WriteLine(Text_p);
						}
					}

					Result.ResetResultValuesToOk();
				}

				catch (Exception ex)
				{
					Result.ReturnBol = false;
					Result.Ex = ex;
				}


			}

			private csv_cls csv_Obj_lp;
			/// <summary>
			/// Rows are built from ListOfString with csv_SplitChar only while the holder has none,
			/// so lines added later show up only after the rows are cleared, for example by
			/// ResetToDefaultVaule. An empty ListOfString yields no rows, so the build is tried
			/// again on every read.
			/// </summary>
			public csv_cls csv_Obj
			{
				get
				{
					//"(Only if no csv-Lines are in List)
					if (csv_Obj_lp.csvLines.Count==0)
					{
						csv_Obj_Gen(csv_SplitChar);

					}
				
					return csv_Obj_lp;
				}
				set
				{
					csv_Obj_lp = value;
				}
			}

			/// <summary>
			/// Stores the row as one ';'-joined line with a trailing ';', as cells "a" and "b"
			/// become "a;b;".
			/// </summary>
			public void csvLine_ObjAdd(csv_cls.csvLine_cls csvLine_Obj_p)
			{
				ListOfString_AddString(csvLine_Obj_p.csvRowCellsAsString());
			}

			private char _csv_SplitChar;
			public char csv_SplitChar
			{
				get
				{
					return _csv_SplitChar;
				}
				set
				{
					_csv_SplitChar = value;
				}
			}

			/// <summary>
			/// Records the separator so the csv_Obj getter reuses it. It then appends one row per
			/// stored line after any rows already present instead of replacing them.
			/// </summary>
			public void csv_Obj_Gen(char SplitChar_p = ';')
			{
				//""Set csv_SplitChar Property
				csv_SplitChar = SplitChar_p;

				foreach (var ListOfStringLine in ListOfString)
				{
					csv_Obj_lp.AddNewLine(ListOfStringLine, SplitChar_p);
				}
			}

			/// <summary>
			/// Shares the ListOfString_TextString cache.
			/// </summary>
			public override string ToString()
			{
				return ListOfString_TextString;
			}

		}
	}
}
