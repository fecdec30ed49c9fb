/*
 * Builds a task whose process list holds a single file downloader from FactoryFileDownloader.
 * Setting Readme picks which document the session shows by switching the session state between
 * readme and license. The pre and post hooks do nothing.
 */
using System.Collections;
using System.Resources;
using Velnelix.Commonscheduler;
using Velnelix.Engine;
using Velnelix.Engine.Task;

namespace Velnelix.Engine.Task {
	/// <summary> Task that downloads an update's readme or license document.
	///
	/// </summary>
	public class DocsDownloadTask: Task {
		private const string NAME = "DocsDownloadTask";

		public DocsDownloadTask(): base() {
			ProcessList = new ArrayList();
			ProcessList.Add((new FactoryFileDownloader()).GetFileDownloader());
		}

		/// <summary>
		/// Write-only: true sets VIEW_README and false sets VIEW_LICENSE on the shared session.
		/// </summary>
		public bool Readme {
			set {
				if (value)
					this.Session.SessionState = Session.State.VIEW_README;
				else
					this.Session.SessionState = Session.State.VIEW_LICENSE;
			}
		}

		public override string Name {
			get { return NAME; }
		}

		public override void PreTask() {
		}

		public override void PostTask() {
		}
	}
}
