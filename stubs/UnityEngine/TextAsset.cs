// Stand-in for UnityEngine.TextAsset (see README).
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>A text file under the Resources folder, as Resources.Load returns it.</summary>
	public class TextAsset : Object
	{
		private byte[] m_Bytes = new byte[0];

		internal TextAsset(string name, byte[] bytes)
		{
			m_Name = name;
			m_Bytes = bytes;
		}

		/// <summary>The bytes decoded as UTF-8, or as the byte order mark says.</summary>
		public string text
		{
			get
			{
				using (var reader = new StreamReader(new MemoryStream(m_Bytes), Encoding.UTF8, true))
					return reader.ReadToEnd();
			}
		}

		public override string ToString()
		{
			return text;
		}
	}
}
