/*
 * Plain data holder for one downloadable file: name, description, version, release date, size,
 * URL, mode and SHA-256 value, each read and written through a property with no checks.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace Telrevex.Helpcenter.Quest
{
	/// <summary>
	/// Description of a downloadable file.
	/// </summary>
	public class Descriptor
	{
		private String fileName;	
		private String fileDescription;
		private String version;
		private String releaseDate;
		/// <summary>
		/// Held as an int, so a size can reach at most int.MaxValue bytes.
		/// </summary>
		private int size;
		private String url;	
		private String mode;
        private String sha256;

		public Descriptor()
		{

		}

		public String FileDescription
		{
			get { return fileDescription; }
			set { fileDescription = value;}
		}
	
		public String FileName
		{
			get{ return fileName; }
			set{ fileName = value;}
		}
	
		public String Mode
		{
			get{ return mode; }
			set{ mode = value; }
		}
	
		public String ReleaseDate
		{
			get{ return releaseDate; }
			set{ releaseDate = value; }
		}
	
		public int Size
		{
			get{ return size; }
			set{ size = value;}
		}

		public String Url
		{
			get{ return url;}
			set{ url = value;}		  
		}

		public String Version
		{
			get{ return version;}
			set{ version = value;}		  
		}

        public String SHA256
        {
            get { return sha256; }
            set { sha256 = value; }
        }

		/// <summary>
		/// Each field starts with a newline, so the text opens with a line break; SHA256 is left
		/// out.
		/// </summary>
		public override string ToString(){
			StringBuilder sb = new StringBuilder();						
			sb.Append("\nFileName: " +FileName);
			sb.Append("\nFileDescription: " +FileDescription);
			sb.Append("\nMode: " +Mode);
			sb.Append("\nReleaseDate: " +ReleaseDate);
			sb.Append("\nSize: " +Size);
			sb.Append("\nUrl: " +Url);
			sb.Append("\nVersion: " +Version);
			return sb.ToString();
		}
	}
}
