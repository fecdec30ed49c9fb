using System;
using Velnelix.Beans;

namespace Velnelix.Gui.Util
{
	/// <summary>
	/// It's a wrapper arround an update for in order to show it in a ListView
	/// </summary>	
	public class UpdateDetails
	{
		#region initialization
		/// <summary>
		/// Creates a wrapper arround an update for in order to show it in a ListView 
		/// </summary>
		/// <param name="u">The update to be showed</param>
		public UpdateDetails(Update u)
		{
			// Wraps an update for display in a ListView. The update must be non-null, because its
			// Triplets and Type are read at once.
			update = u;
			// The flags are computed once from the update. A later change to the update's Triplets
			// is not reflected until Update is set again.
			triplets = update.Triplets != null && update.Triplets.Count > 0;
			quest = update.Type.Equals(UpdateOriginType.Quest);
		}
		#endregion

		#region data manipulation
		/// <summary>
		/// Get the update reference
		/// </summary>
		public Update Update
		{
			get
			{
				return update;
			}
			set
			{
				// Recomputes both flags so they stay consistent with the new update. Assigning
				// null throws.
				update = value;
				triplets = update.Triplets != null && update.Triplets.Count > 0;
				quest = update.Type.Equals(UpdateOriginType.Quest);
			}
		}	
		#endregion

		#region UpdateDetails

		/// <summary>
		/// Allows to set if it belongs to the list of adding updates
		/// </summary>
		public bool Selected
		{
			get
			{
				return selected;
			}
			set
			{
				selected = value;
			}
		}

		/// <summary>
		/// Checks if the update is from a Quest update list
		/// </summary>
		public bool IsQuestUpdate
		{
			get
			{
				return quest;
			}
		}

		/// <summary>
		/// Checks if the update has an OS triplet defined
		/// </summary>
		public bool HasTriplets
		{
			get
			{
				return triplets;
			}
		}

		/// <summary>
		/// The update OS tripletts
		/// </summary>
		public string OS
		{
			get
			{
				return os;
			}
		}		
		#endregion

		#region private
		/// <summary>
		/// The wrapped update
		/// </summary>
		private Update update;

		/// <summary>
		/// It it was selected
		/// </summary>
		private bool selected;

		/// <summary>
		/// If it's a Quest update
		/// </summary>
		private bool quest;

		/// <summary>
		/// If it has triplets
		/// </summary>
		private bool triplets;

		/// <summary>
		/// The update OS text
		/// </summary>
		private string os = string.Empty;
		
		#endregion
	}
}
