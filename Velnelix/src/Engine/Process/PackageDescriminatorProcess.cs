/*
 * Filters the session's requested updates into its response list. Start walks UpdateRequest once.
 * An update that is neither hidden nor already in the local repository is accepted only when its
 * files are present (at its URL when ImportPackages is set, otherwise at its LocalPath) and it
 * matches no earlier entry; otherwise its repository folder is deleted and matching entries leave
 * the response. Updates already in the repository get their triplets assigned and, unless hidden,
 * rejoin the response. DuplicateUpdates and RemoveUpdates keep a rejected Id or Name+Version
 * rejected, and Cancel stops the loop between updates.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using Telrevex.Log;
using Velnelix.Beans;
using Velnelix.Localrepository;
using Velnelix.SettingsManager;
using Velnelix.Engine.Event;
using Velnelix.Gui.Util;


namespace Velnelix.Engine.Process
{
	/// <summary>
	/// Selects which requested updates are accepted into the response
	/// </summary>
	public class PackageDescriminatorProcess : AbstractDownloaderProcess
	{
		/// <summary>
		/// Returned by processName and copied into every progress event; groupProcessName below
		/// fills the event's group name.
		/// </summary>
		private readonly string ProcessName = "PackageDescriminatorProcess";
		private readonly string groupProcessName = "DownloaderGroup";
		ILogger ILogger = Velnelix.Log.LogManager.Logger;

		/// <summary>
		/// Counts only updates newly added to the response by Start; it is the numerator of the
		/// progress percentage.
		/// </summary>
		int updatesAccepted;
		/// <summary>
		/// Set by Cancel and read at the top of each Start iteration, so the update in hand always
		/// finishes first.
		/// </summary>
		bool cancel;
		//true when the action is to import packages
		bool importPackages;
		//localRepository
		LocalRepository localRepository = LocalRepository.Instance;

		/// <summary>
		/// Updates rejected as duplicates; EliminateDuplicate refuses any later update whose Id or
		/// Name+Version matches one here.
		/// </summary>
		ArrayList DuplicateUpdates;
		/// <summary>
		/// Updates dropped from the response, either as duplicates or, in import mode, for missing
		/// files; later matches are refused too.
		/// </summary>
		ArrayList RemoveUpdates;

		/// <summary>
		/// Constructor of PackageDescriminatorProcess
		/// </summary>
		public PackageDescriminatorProcess ()
		{
            // Both lists live per instance and are never cleared, so rejections carry over if
            // Start runs again on the same object.
            DuplicateUpdates = new ArrayList();
            RemoveUpdates = new ArrayList();
		}

		/// <summary>
		/// Property ImportPackages
		/// </summary>
		public bool ImportPackages
		{
			// When true, Start looks for an update's files under its URL through FileExist; when
			// false, it only checks that LocalPath exists.
			set
			{
				importPackages = value;
			}
			get
			{
				return importPackages;
			}
		}

		/// <summary>
		/// returns true if all the files associated with an update exist  
		/// </summary>
		private bool ApplicabilityFileExist(Update update) {
			// Readmes.Default holds the Id of the default readme; the loop finds the entry with
			// that Id and checks its Name in the folder of LocalPath. Example: LocalPath
			// repo\X\pkg.xml with readme a.txt is checked as repo\X\a.txt.
			String name = update.Package.Files.Readmes.Default.ToString();
			String FileName = null;
            String filepath = null;

			//buscar el archivo de readme x defecto
			int i;
			for(i = 0; i < update.Package.Files.Readmes.Count; i++){
				if(update.Package.Files.Readmes[i].Id.ToString().Equals(name)){
					FileName = update.Package.Files.Readmes[i].Name;
                    filepath = Path.GetDirectoryName(update.LocalPath);
                    if (File.Exists(filepath + "\\" + FileName))
						break;
                    else
                        return false;
				}
			}
			// i reaches Count only when no readme Id matched the default, and that counts as a
			// missing file.
			if(i >= update.Package.Files.Readmes.Count )
				return false;

			//buscar el archivo de licencia x defecto
			if (update.Package.Files.Licenses != null) {
				// A null license list is skipped, but a list whose default Id matches no entry
				// fails the same way as the readmes.
				String Default = update.Package.Files.Licenses.Default.ToString();
				for (i = 0; i < update.Package.Files.Licenses.Count; i++){
					if (update.Package.Files.Licenses[i].Id.ToString().Equals(Default)){
						FileName = update.Package.Files.Licenses[i].Name;
                        filepath = Path.GetDirectoryName(update.LocalPath);
                        if (File.Exists(filepath + "\\" + FileName))
							break;
                        else
                            return false;
					}
				}
				if(i >= update.Package.Files.Licenses.Count )
					return false;
			}
			//if execution reaches this point so the readme and license files exist 
			return true;
		}

		/// <summary>
		/// Tests the default readme, the default license, and the installer and external files by
		/// joining update.URL directly to each file name, so URL must already end with a path
		/// separator for the paths to resolve.
		/// </summary>
		private bool FileExist(Update update) {

			//primero comprobar los readmes
			String Default = update.Package.Files.Readmes.Default.ToString();
			String FileName = null;
			int i;
			for(i = 0; i < update.Package.Files.Readmes.Count; i++){
				if(update.Package.Files.Readmes[i].Id.ToString().Equals(Default)){
					FileName = update.Package.Files.Readmes[i].Name;
					if(File.Exists(update.URL + FileName))
						break;
					else
						return false;
				}
			}
			if(i >= update.Package.Files.Readmes.Count )
				return false;
			//ahora licenses
			if(update.Package.Files.Licenses != null)
			{
				int j;
				String Default2 = update.Package.Files.Licenses.Default.ToString();
				for(j = 0; j < update.Package.Files.Licenses.Count; j++){
					if(update.Package.Files.Licenses[j].Id.ToString().Equals(Default2)){
						FileName = update.Package.Files.Licenses[j].Name;
						if(File.Exists(update.URL + FileName))
							break;
						else
							return false;
					}
				}
				if(j >= update.Package.Files.Licenses.Count)
					return false;
			}
			
			//installers
			if(update.Package.Files.Installers != null)
			{
				int k;
				// Each pass either breaks or returns, so only the first installer's file is
				// tested; a non-null but empty list leaves k at 0, equal to Count, and returns
				// false.
				for(k = 0 ; k < update.Package.Files.Installers.Count; k++){
					//INSTALLER DOESN'T HAVE ID 
						FileName = update.Package.Files.Installers[k].Name;
						if(File.Exists(update.URL + FileName))
							break;
						else
							return false;
				}
				if(k >= update.Package.Files.Installers.Count)
					return false;
			}

			//externals
			if(update.Package.Files.Externals != null){
				int l;
				// Externals follow the installer rule: the first entry decides, and an empty list
				// fails.
				for(l = 0; l < update.Package.Files.Externals.Count; l++){
					//EXTERNAL FILE DOESN'T HAVE ID
						FileName = update.Package.Files.Externals[l].Name;
						if(File.Exists(update.URL + FileName))
							break;
						else
							return false;
				}
				if(l >= update.Package.Files.Externals.Count )
					return false;
			}
			return true;
		}

		/// <summary>
		/// Returns true only when upd matches nothing in either list or in the response. Matching
		/// is case-insensitive, on Id or on Name and Version joined, so Name "Tool" with Version
		/// "12" equals Name "tool1" with Version "2". A match already in the response is removed
		/// and upd is recorded in both lists, so neither copy is kept.
		/// </summary>
		private bool EliminateDuplicate(Update upd){
            foreach (Update temp1 in DuplicateUpdates)
            {
				if(String.Compare(upd.Id, temp1.Id, true, CultureInfo.InvariantCulture) == 0
				   || String.Compare(upd.Name+upd.Version, temp1.Name+temp1.Version, true, CultureInfo.InvariantCulture) == 0)
					return false;
			}

            foreach (Update temp2 in RemoveUpdates)
            {
				if(String.Compare(upd.Id, temp2.Id, true, CultureInfo.InvariantCulture) == 0
				   || String.Compare(upd.Name+upd.Version, temp2.Name+temp2.Version, true, CultureInfo.InvariantCulture) == 0)
					return false;
			}
            foreach (Update temp3 in this.session.UpdateResponse)
            {
				if(String.Compare(upd.Id, temp3.Id, true, CultureInfo.InvariantCulture) == 0
				   || String.Compare(upd.Name+upd.Version, temp3.Name+temp3.Version, true, CultureInfo.InvariantCulture) == 0)
				{
					this.DuplicateUpdates.Add(upd);
                    this.RemoveUpdates.Add(upd);
					// Returning right after Remove ends the foreach before its enumerator touches
					// the changed list.
					session.UpdateResponse.Remove(temp3);
					return false;
				}
			}
			return true;
		}

        public override IEvent progress
        {
            get
            {
                // A fresh event is built on each read, and integer division truncates the
                // percentage, e.g. 1 of 3 gives 33.
                CommonProcessEvent cpe = new CommonProcessEvent();
                cpe.ProcessName = this.processName;
                cpe.GroupProcessName = this.groupProcessName;

                if (this.session != null && this.session.UpdateRequest.Count != 0)
                {
                    // The percent of the requests accepted so far, e.g. 3 of 4 gives 75. A null
                    // session or an empty request list reports 100.
                    cpe.Progress = this.updatesAccepted * 100 / this.session.UpdateRequest.Count;
                }
                else
                {
                    cpe.Progress = 100;
                }

                return cpe;
            }
        }

        public override string processName
        {
            get
            {
                return ProcessName;
            }
        }

        /// <summary>
        /// Both hooks are empty; Start needs session set beforehand, since unlike progress it
        /// dereferences it without a null check.
        /// </summary>
        public override void PreProcess()
        { }

        public override void PostProcess()
        { }

        public override void Start()
        {
            foreach (Update upd in this.session.UpdateRequest)
            {
                if (this.cancel)
                {
                    ILogger.Information("The PackageDescriminatorProcess has been canceled");
                    break;
                }
                // Each request is handled inside its own try, so an exception is logged and the
                // loop moves on to the next update.
                try
                {
                    // New, visible updates are screened for files and duplicates; hidden or
                    // already stored ones fall to the else branch.
                    if (!this.localRepository.IsHidden(upd) && !this.localRepository.ExistPackage(upd))
                    {
                            if (this.ImportPackages)
                            {
                                if (this.FileExist(upd))
                                {
                                    if (this.EliminateDuplicate(upd))
                                    {
                                        this.updatesAccepted++;
                                        this.session.UpdateResponse.Add(upd);
                                    }
                                    else
                                    {
                                        // Id must be a valid, non-empty file name before the
                                        // recursive delete; an empty Id would make the path the
                                        // repository folder itself.
                                        if (Tools.IsValidFileName(upd.Id) && Directory.Exists(SettingsManager.SettingsManager.Instance.LocalRepositoryLocation + "\\" + upd.Id) && upd.Id != "")
                                        {
                                            //remove the update directory
                                            Directory.Delete(SettingsManager.SettingsManager.Instance.LocalRepositoryLocation + "\\" + upd.Id, true);
                                        }
                                    }
                                }
                                else
                                {
                                    if (Tools.IsValidFileName(upd.Id) && Directory.Exists(SettingsManager.SettingsManager.Instance.LocalRepositoryLocation + "\\" + upd.Id) && upd.Id != "")
                                    {
                                        //remove the update directory
                                        Directory.Delete(SettingsManager.SettingsManager.Instance.LocalRepositoryLocation + "\\" + upd.Id, true);
                                    }
                                    // Recording the update makes EliminateDuplicate refuse any
                                    // later request with the same Id or Name+Version.
                                    this.RemoveUpdates.Add(upd);										

                                    // Loops over a copy, so every match can be removed from the
                                    // response.
                                    try
                                    {
                                        foreach (Update temp in new ArrayList(this.session.UpdateResponse))
                                        {
                                            if (String.Compare(upd.Id, temp.Id, true, CultureInfo.InvariantCulture) == 0
                                                || String.Compare(upd.Name + upd.Version, temp.Name + temp.Version, true, CultureInfo.InvariantCulture) == 0)
                                            {
                                                this.session.UpdateResponse.Remove(temp);
                                            }
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        this.ILogger.Error("No UpdateResponse ", e);
                                    }
                                }
                            }
                            else
                            {
                                // Outside import mode the update's files are not inspected; the
                                // file at LocalPath alone decides.
                                if (File.Exists(upd.LocalPath))
                                {
                                    if (this.EliminateDuplicate(upd))
                                    {
                                        this.updatesAccepted++;
                                        this.session.UpdateResponse.Add(upd);
                                    }
                                    else
                                    {										
                                        if (Tools.IsValidFileName(upd.Id) && Directory.Exists(SettingsManager.SettingsManager.Instance.LocalRepositoryLocation + "\\" + upd.Id) && upd.Id != "")
                                        {
                                            //remove the update directory
                                            Directory.Delete(SettingsManager.SettingsManager.Instance.LocalRepositoryLocation + "\\" + upd.Id, true);
                                        }
                                    }
                                }
                                else
                                {									
                                    if (Tools.IsValidFileName(upd.Id) && Directory.Exists(SettingsManager.SettingsManager.Instance.LocalRepositoryLocation + "\\" + upd.Id) && upd.Id != "")
                                    {
                                        //remove the update directory
                                        Directory.Delete(SettingsManager.SettingsManager.Instance.LocalRepositoryLocation + "\\" + upd.Id, true);
                                    }

                                    // Loops over a copy, so every match can be removed from the
                                    // response.
                                    foreach (Update temp in new ArrayList(session.UpdateResponse))
                                    {
                                        if (String.Compare(upd.Id, temp.Id, true, CultureInfo.InvariantCulture) == 0
                                            || String.Compare(upd.Name + upd.Version, temp.Name + temp.Version, true, CultureInfo.InvariantCulture) == 0)
                                        {
                                            session.UpdateResponse.Remove(temp);
                                        }
                                    }
                                }
                            }
                    }
                    else
                    {
                            // Only a stored package is processed here; a hidden update absent from
                            // the repository is skipped without any change.
                            if (localRepository.ExistPackage(upd))
                            {
                                if (upd.Triplets != null && upd.Triplets.Count > 0)
                                {
                                    for (int i = 0; i < upd.Triplets.Count; i++)
                                    {
                                        try
                                        {
                                            // A rejected triplet is logged and the rest are still
                                            // assigned; SaveChanges then persists all assignments
                                            // at once.
                                            localRepository.Assign(upd, upd.Triplets[i]);
                                        }
                                        catch (InvalidTripletException)
                                        {
                                            logger.Information("The triplet " + upd.Triplets[i]
                                                    + " to the update " + upd.Name
                                                    + "can not be assigned Package Desc: '" + upd.Description
                                                    + "' Package Version: " + upd.Version);
                                        }
                                    }

                                    localRepository.SaveChanges();
                                    if (!localRepository.IsHidden(upd))
                                    {

                                        // Contains relies on Equals, not on the Id or Name+Version
                                        // comparison used elsewhere in this class.
                                        if (!session.UpdateResponse.Contains(upd))
                                            session.UpdateResponse.Add(upd);

                                        // Adding only after all three lookups miss keeps Add from
                                        // failing on an Id that is already recorded.
                                        if (!SettingsManager.SettingsManager.RevisedUpdates.ContainsKey(upd.Id) 
                                            && !SettingsManager.SettingsManager.XML2NameRevisedUpdates.ContainsKey(upd.Id) 
                                            && ! SettingsManager.SettingsManager.AlreadyDownloadedUpdates.ContainsKey(upd.Id))
                                        {
                                            SettingsManager.SettingsManager.AlreadyDownloadedUpdates.Add(upd.Id, upd);
                                        }
                                    }
                                }

                            }
                    }
                }
                catch (Exception e2)
                {
                    // The message names IsHidden, but any exception from this update's handling,
                    // including directory deletion, lands here.
                    this.ILogger.Error("An exception has ocurred while "
                        + "localRepository.IsHidden(update) was executed with the update " + upd.Name
                        + " Package Desc:'" + upd.Description + "' Package Version:" + upd.Version, e2);
                }
            }
        }

        public override void Cancel()
        {
            // Takes effect only when Start next checks the flag before an update.
            this.cancel = true;
        }
    }
}
