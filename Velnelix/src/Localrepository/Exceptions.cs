using System;

namespace Velnelix.Localrepository {
	
	/// <summary>
	/// Exception thrown when problems arise while overriding a package.
	/// </summary>
	public class OverridePackageException : Exception {
		
		/// <summary>
		/// Like most types in this file, it only forwards to the base Exception constructors and
		/// holds no data of its own.
		/// </summary>
		public OverridePackageException() : base () {
		}
		
		public OverridePackageException(string message) : base(message) {
		}
		
		public OverridePackageException(string message, Exception innerexception) : base(message, innerexception) {
		}
	}
	
	/// <summary>
	/// Exception thrown when problems arise while archiving a package.
	/// </summary>
	public class ArchivePackageException : Exception {
		
		public ArchivePackageException() : base () {
		}
		
		public ArchivePackageException(string message) : base(message) {
		}
		
		public ArchivePackageException(string message, Exception innerexception) : base(message, innerexception) {
		}
	}
	
	/// <summary>
	/// Exception thrown when problems arise while inserting a package.
	/// </summary>
	public class InsertPackageException : Exception {
		/// <summary>
		/// No constructor sets Name, Id or Version. They stay null unless the code that throws
		/// assigns them after construction, so handlers must allow for null.
		/// </summary>
		private string name;
		private string version;
		private string id;

		public string Name {
			set { name = value; }
			get { return name; }
		}

		public string Id {
			set { id = value; }
			get { return id; }
		}

		public string Version {
			set { version = value; }
			get { return version; }
		}

		public InsertPackageException() : base () {
		}
		
		public InsertPackageException(string message) : base(message) {
		}
		
		public InsertPackageException(string message, Exception innerexception) : base(message, innerexception) {
		}
	}
	
	/// <summary>
	/// Exception thrown when problems arise while hiding a package.
	/// </summary>
	public class HidePackageException : Exception {
		
		public HidePackageException() : base () {
		}
		
		public HidePackageException(string message) : base(message) {
		}
		
		public HidePackageException(string message, Exception innerexception) : base(message, innerexception) {
		}
	}
	
	/// <summary>
	/// This type only forwards to the base Exception constructors and adds no state.
	/// </summary>
	public class InvalidUpdateException : Exception {
		
		public InvalidUpdateException() : base () {
		}
		
		public InvalidUpdateException(string message) : base(message) {
		}
		
		public InvalidUpdateException(string message, Exception innerexception) : base(message, innerexception) {
		}
	}
	
	/// <summary>
	/// Exception thrown when the triplet is not valid for the requested operation.
	/// </summary>
	public class InvalidTripletException : Exception {
		
		public InvalidTripletException() : base () {
		}
		
		public InvalidTripletException(string message) : base(message) {
		}
		
		public InvalidTripletException(string message, Exception innerexception) : base(message, innerexception) {
		}
	}
	
	/// <summary>
	/// Exception thrown when problems arise while saving the database.
	/// </summary>
	public class SavingDatabaseException : Exception {
		
		public SavingDatabaseException() : base () {
		}
		
		public SavingDatabaseException(string message) : base(message) {
		}
		
		public SavingDatabaseException(string message, Exception innerexception) : base(message, innerexception) {
		}
	}
	
	/// <summary>
	/// Exception thrown when trying to hide a hidden package.
	/// </summary>
	public class AlreadyHiddenException : Exception {
		
		public AlreadyHiddenException() : base () {
		}
		
		public AlreadyHiddenException(string message) : base(message) {
		}
		
		public AlreadyHiddenException(string message, Exception innerexception) : base(message, innerexception) {
		}
	}
}
