namespace Melvoro.EasyMail.Internal
{
	using System.Collections;

	#region Collection classes
	//--------------------------------------------------------------

	/// <summary>
	/// Class that implements a collection of address header entries.
	/// </summary>
	internal class AddressCollection : Collection, IEnumerable, IEnumerator
	{
		/// <summary>
		/// Add an address entry to the collection.
		/// </summary>
		public void Add(HeaderEntry oEntry)
		{
			pArray.Add(oEntry);
		}

		/// <summary>
		/// Scans from the end, so it returns the last entry of the given kind, or null when there
		/// is none. WriteAddresses relies on this to find the final entry of a list.
		/// </summary>
		public object FindByType(RecipientKind kind)
		{
			int i = pArray.Count;

			while(i > 0)
			{
				if( ((HeaderEntry)pArray[i-1]).Kind == kind)
				{
					return pArray[i-1];
				}
				i--;
			}
		
			return null;
		}
	}

	//--------------------------------------------------------------
	#endregion
}
