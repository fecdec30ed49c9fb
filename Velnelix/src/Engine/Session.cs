using System.Collections;

namespace Velnelix.Engine
{
	/// <summary>
	/// What the steps of one task share: the updates a step reads (UpdateRequest) and the ones it
	/// passes on (UpdateResponse), and the state that tells a downloader which files to fetch.
	/// </summary>
	public class Session
	{
		/// <summary>
		/// APPLICABILITY fetches nothing, CANDIDATE the descriptors, INSTALLATION every file of a
		/// package, VIEW_LICENSE and VIEW_README the licence or readme in the default language.
		/// </summary>
		public enum State
		{
			APPLICABILITY,
			CANDIDATE,
			INSTALLATION,
			VIEW_LICENSE,
			VIEW_README
		}

		#region -> .. Private Atributes .. <-

		private IList updateRequest;

		private IList updateResponse;

		private State sessionState;

		#endregion

		#region -> .. Constructor .. <-

		public Session()
		{
			this.updateRequest = new ArrayList();
			this.updateResponse = new ArrayList();
			this.sessionState = State.APPLICABILITY;
		}

		#endregion

		#region -> .. Public Atributes .. <-

		public IList UpdateRequest { get => updateRequest; set => updateRequest = value; }
		public IList UpdateResponse { get => updateResponse; set => updateResponse = value; }
		public State SessionState { get => sessionState; set => sessionState = value; }

		#endregion
	}
}
