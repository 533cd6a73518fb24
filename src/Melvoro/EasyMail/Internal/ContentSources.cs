namespace Melvoro.EasyMail.Internal
{
	using System.Collections;

	/// <summary>
	/// One address of a header: Name is the mail address, Value the display name.
	/// </summary>
	internal class HeaderEntry
	{
		public HeaderEntry(string name, string value, RecipientKind kind)
		{
			Name = name;
			Value = value;
			Kind = kind;
		}

		public string Name;
		public string Value;
		public RecipientKind Kind;
	}

	/// <summary>
	/// The sender addresses of a message.
	/// </summary>
	internal class PlainHeaderAdder : AddressCollection
	{
		public void Add(string address, string displayName)
		{
			Add(new HeaderEntry(address, displayName, RecipientKind.From));
		}
	}

	/// <summary>
	/// The To, CC and BCC addresses of a message.
	/// </summary>
	internal class TypedHeaderAdder : AddressCollection
	{
		public void Add(string address, string displayName, RecipientKind kind)
		{
			Add(new HeaderEntry(address, displayName, kind));
		}
	}

	internal class TextContentCollection : Collection, IEnumerator
	{
		public void Add(TextContentSource part)
		{
			pArray.Add(part);
		}
	}

	internal class FileContentCollection : Collection, IEnumerator
	{
		public void Add(FileContentSource file)
		{
			pArray.Add(file);
		}
	}

	/// <summary>
	/// A body or file of a message. Path holds the content itself unless FromFile is set.
	/// </summary>
	internal abstract class ContentSource
	{
		public string Path;
		public SourceFlags Flags;
		public TransferEncoding Encoding;
		public string CustomHeaders;

		public long GetSize()
		{
			return (Flags & SourceFlags.FromFile) != 0 ? new System.IO.FileInfo(Path).Length : Path.Length;
		}
	}

	/// <summary>
	/// A message body with its media type and charset.
	/// </summary>
	internal class TextContentSource : ContentSource
	{
		public string ContentType;
		public System.Text.Encoding Charset;
	}

	/// <summary>
	/// An inline or attached file.
	/// </summary>
	internal class FileContentSource : ContentSource
	{
		public string FileName;
	}
}
