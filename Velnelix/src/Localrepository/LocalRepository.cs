/*
 * Keeps the package database, an XML file named database.xml in the configured repository folder,
 * loaded as one in-memory XmlDocument, and offers lookups, status changes and edits on its Package
 * records. The Instance getter builds the file path from settings and creates an empty database
 * when none exists. The private constructor then connects the folder's share, refuses a read-only
 * file, rewrites older formats, validates the file against the sibling .xsd, lowercases ids, and
 * runs a cleanup that drops records whose files are missing or unreadable. Record edits stay in
 * memory until SaveChanges writes the document and pushes severities into each package descriptor.
 * ShutDownDatabase saves, cleans, drops the singleton and disconnects the share.
 */
#region
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;
using Telrevex.FileDownloader;
using Telrevex.Helpcenter.LocalRepositoryIndexProcessor;
using Telrevex.Log;
using Telrevex.XmlPackageProcessor;
using Velnelix.Beans;
using Velnelix.Gui.Messages;
using Velnelix.Gui.Util;
using Velnelix.SettingsManager;
using Velnelix.UNC.Autenticator;
#endregion

#pragma warning disable 1587
/// <summary>
/// This library is in charge of management to the local database: Get the packages, save a package, update 
/// a package and so on actions
/// 
/// Note: IF YOU MAKE ANY CHANGE IN THIS CLASS (OR IN EVERYTHING IS USING IN THIS CLASS, LIKE BEANS), YOU NEED TO SEE IF YOU MUST CHANGE THE XML-SCHEMAS FOR
///       THE DATABASE OR DESCRIPTOR, AND NEW FUNCTIONALITY
///
///       Please don't do breaking changes in the schemas, if you make a breaking change, you need to make a new release
/// </summary>
/// 

#pragma warning restore 1587

namespace Velnelix.Localrepository {
    /// <summary>
    /// Singleton reached through Instance, since the constructor is private. A record is one
    /// Package child of the Database root. It is matched by its id and name attributes and by its
    /// Version, Status, PreviousStatus, LocalPath, FileName, Severity and SystemCompatibility child
    /// elements, which the lookups below read without null checks. A record lacking one of these
    /// makes the lookup throw.
    /// </summary>
    public class LocalRepository : ILocalRepositoryIndexProcessor {
        #region constants
        /// <summary>
        /// Hiding and archiving copy the text of Status into PreviousStatus, so that UnHideUpdate
        /// can put it back later.
        /// </summary>
        private const string ConsStatus = "Status";
        private const string ConsPreviousStatus = "PreviousStatus";
        /// <summary>
        /// These texts are matched exactly inside the XPath filter in GetPackagesByStatus, where
        /// comparison is case-sensitive. The loop-based lookups compare them ignoring case.
        /// </summary>
        private const string ConsActive = "Active";
        private const string ConsArchived = "Archived";
        private const string ConsHidden = "Hidden";
        private const string ConsTest = "Test";
        private const string ConsDraft = "Draft";
        /// <summary>
        /// Appended to the repository location to form path. The schema name is derived from it by
        /// swapping .xml for .xsd, giving database.xsd.
        /// </summary>
        private const string NameDatabase = "database.xml";
        private const string ExtensionSchema = ".xsd";
        /// <summary>
        /// Element holding one System child per machine/OS pair, with the pair stored in the mtm
        /// and os attributes.
        /// </summary>
        private const string SystemCompatibility = "SystemCompatibility";
        /// <summary>
        /// Used both to test whether the configured location already ends in a backslash and to
        /// join the schema path.
        /// </summary>
        private const string Separator = "\\";
        /// <summary>
        /// Passed as AppName to the share connector before it connects.
        /// </summary>
        private const string aliasunc = "VelnelixAPPLICATION";
        private const string registry = @"SOFTWARE\Policies\Evritra\System Update\Preferences\UserSettings\General";
        #endregion

        #region Members and Getters/Setters
        /// <summary>
        /// The loaded database. Every lookup and edit works on this one document, and only
        /// SaveChanges writes it back to disk.
        /// </summary>
        private XmlDocument query;
        /// <summary>
        /// Created once from query in the constructor. Both GetPackagesByStatus overloads select
        /// through it.
        /// </summary>
        private XPathNavigator nav;
        /// <summary>
        /// Recompiled on every GetPackagesByStatus call with the requested status text.
        /// </summary>
        private XPathExpression expr;
        /// <summary>
        /// Full path of database.xml. Instance sets it before constructing, and the constructor,
        /// CheckDatabaseXml and SaveChanges all read it.
        /// </summary>
        private static string path = null;
        /// <summary>
        /// ShutDownDatabase disconnects the share only while this is true. When it is false,
        /// shutdown skips the disconnect once and sets it back to true.
        /// </summary>
        private static bool disconnect = true;
        /// <summary>
        /// When true, CleanUpDatabase returns at once. The class itself never sets it, so the
        /// cleanup runs on every call until a caller sets it through HasBeenCleaned.
        /// </summary>
        private bool hasBeenCleaned;
        /// <summary>
        /// Updates removed through Delete(Update) or AddToDeletedUpdatesList. Only the latter skips
        /// an update whose Id is already listed.
        /// </summary>
        private ArrayList deletedUpdates = new ArrayList();
        /// <summary>
        /// Cleared by ShutDownDatabase on success, so the next Instance access reloads the database
        /// from disk.
        /// </summary>
        private static LocalRepository instance = null;
        /// <summary>
        /// Static flag that ValidationHandler raises during Validate. Validate resets it before
        /// each read, so an earlier failure does not carry over.
        /// </summary>
        private static bool validationErrors = false;
        /// <summary>
        /// Attributes of the database file, as read when the constructor runs.
        /// </summary>
        private static FileAttributes attributesdatabase;
        /// <summary>
        /// Connects the folder holding the database before any file access, and is disconnected
        /// again in ShutDownDatabase.
        /// </summary>
        private UNCAuntenticator unc = new UNCAuntenticator();
        private static ILogger logger = Velnelix.Log.LogManager.Logger;
        private static SettingsManager.SettingsManager settings = SettingsManager.SettingsManager.Instance;
        private Update needHideUpdate;

        /// <summary>
        /// Connects to the repository location, upgrades and validates the database and loads it in memory
        /// </summary>
        private LocalRepository() {
            // The order matters. The share is connected before the file is touched. The read-only
            // check runs before CheckDatabaseXml can rewrite the file. Validation follows the
            // rewrite, so the upgraded layout is what gets checked. The document is loaded only
            // after validation passes.
            try {
                // No dialog is shown, so a failed connection does not prompt the user while the
                // repository loads.
                unc.ShowDialog = false;
                unc.AppName = aliasunc;
                // The connection is made on the folder, not on the file itself.
                unc.Connect(Path.GetDirectoryName(path));
                attributesdatabase = File.GetAttributes(path);
                logger.Information("Working with the file: " + path);

                // A read-only file is refused here, because every later SaveChanges would fail on
                // it.
                if ((File.GetAttributes(path) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly) {
                    logger.Warning("Attributes are: " + File.GetAttributes(path));
                    throw new LocalRepositoryDatabaseException("The database does not have the permission to write in");
                }

                // May rewrite the file on disk. It also ends the process when the stored version
                // number is above 301.
                CheckDatabaseXml();

                // Validate reads this reader to the end.
                XmlTextReader reader = new XmlTextReader(path);
                // For example, D:\Repo\database.xml gives D:\Repo\database.xsd.
                string schemaPath = GetPathSchema(path);
                if (!Validate(reader, schemaPath)) {
                    throw new LocalRepositoryDatabaseException("It is not a valid database");
                }

                query = new XmlDocument();
                // With no resolver, no external resources such as DTDs are fetched while the
                // document loads.
                query.XmlResolver = null;
                query.Load(path);
                // Must run before any lookup. The delete and exist methods lowercase incoming ids
                // to match what is stored here.
                ConvertAllIdToLower();
                nav = query.CreateNavigator();
                // The cleanup ends with SaveChanges, so simply constructing the repository can
                // remove records, delete package folders and rewrite the file.
                CleanUpDatabase();

            } catch (Exception ex) {
                // Every failure, including share or IO errors, surfaces as
                // LocalRepositoryDatabaseException. One that already has that type is rethrown as
                // it is; any other is replaced by a generic one.
                logger.Error("It is not a valid database", ex);
                if (ex is LocalRepositoryDatabaseException) {
                    throw ex;
                }
                throw new LocalRepositoryDatabaseException("It is not a valid database");
            }
        }

        public Update NeedHideUpdate {
            get { return this.needHideUpdate; }
            set { this.needHideUpdate = value; }
        }
        /// <summary>
        /// Reading this runs CleanUpDatabase first unless cleanup has been switched off. A plain
        /// read can therefore remove records, delete folders and save the database.
        /// </summary>
        public ArrayList DeletedUpdates {
            get {
                this.CleanUpDatabase();
                return deletedUpdates;
            }
        }
        /// <summary>
        /// Write-only. Setting it to true stops all later cleanups, including those run from
        /// DeletedUpdates and ShutDownDatabase.
        /// </summary>
        public bool HasBeenCleaned {
            set { this.hasBeenCleaned = value; }
        }
        /// <summary>
        /// Only class that can access to this clas, therefore, this property return the unique instance
        /// </summary>
        public static LocalRepository Instance {
            // Built only on first access, or after ShutDownDatabase has cleared the instance.
            get {
                if (instance == null) {
                    // Either form of the setting gives the same path. Both D:\Repo and D:\Repo\
                    // become D:\Repo\database.xml.
                    if (settings.LocalRepositoryLocation.EndsWith(Separator)) {
                        path = settings.LocalRepositoryLocation + NameDatabase;
                    } else {
                        path = settings.LocalRepositoryLocation + @"\" + NameDatabase;
                    }
                    // A location without a database starts a new, empty repository.
                    if (!File.Exists(path)) {
                        CreateDatabase();
                    }
                    // If the constructor throws, instance stays null, so the next access tries
                    // again from scratch.
                    instance = new LocalRepository();
                }
                return instance;
            }
        }

        /// <summary>
        /// Static, so the setting applies to whichever instance is shut down next.
        /// </summary>
        public static bool Disconnect {
            get { return disconnect; }
            set { disconnect = value; }
        }



        /// <summary>
        /// The live document. Changes made through it are written out by the next SaveChanges.
        /// </summary>
        public XmlDocument Query {
            get { return query; }
        }
        /// <summary>
        /// Convert the XML Database.xml to all lower case. Because there are some xml that can have mixture of cases, this 
        /// method fixes that, because all background applications use case-sensitive.
        /// </summary>
        private void ConvertAllIdToLower() {
            // Every child of the root must carry an id attribute; otherwise this throws and the
            // constructor reports an invalid database. For example, ABC12 is stored as abc12.
            foreach (XmlNode node in query.DocumentElement.ChildNodes) {
                node.Attributes["id"].InnerText = node.Attributes["id"].InnerText.ToLower();
            }
        }
        #endregion

        #region private_method
        /// <summary>
        /// Creates the repository folder with an empty database and its schema from the install folder
        /// </summary>
        private static void CreateDatabase() {
            // CreateDirectory does nothing when the folder already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // Overwrites any schema already in the repository folder with the copy from the
            // install directory's default folder.
            File.Copy(SettingsManager.SettingsManager.InstallDirectory + @"\default\" + NameDatabase.Replace(".xml", ExtensionSchema), GetPathSchema(path), true);
            XmlDocument database = new XmlDocument();
            // The root starts at version 301, so CheckDatabaseXml neither upgrades nor rewrites a
            // newly created database.
            database.LoadXml("<Database version=\"301\" />");
            database.Save(path);
        }
        /// <summary>
        /// The purpose of this method is to get the path of schema that the database uses
        /// </summary>
        /// <param name="path"> The path of the database</param>
        /// <returns> the path of the schema xsd </returns>
        private static string GetPathSchema(string path) {

            // Keeps the folder and base name and changes only the extension to .xsd.
            String pathSchema = Path.GetDirectoryName(path);
            pathSchema += Separator;
            pathSchema += Path.GetFileNameWithoutExtension(path);
            pathSchema += ExtensionSchema;

            return pathSchema;

        }
        /// <summary>
        /// The purpose of this method is warning that there is errors in the XML-Schema
        /// </summary>
        /// <param name="sender"> The object who invoked this method</param>
        /// <param name="args"> The args have the information of the error validation </param>
        private static void ValidationHandler(object sender, ValidationEventArgs args) {
            // Every reported validation event marks the database invalid. The event is also logged
            // with its severity.
            validationErrors = true;
            logger.Error("An error happened validating the schema, message: " + args.Message + " severity: " + args.Severity, args.Exception);
        }
        /// <summary>
        /// The purpose of this method is validate the database against the XML-Schema, sending an warning if something went wrong
        /// </summary>
        /// <param name="reader"> The xml database </param>
        /// <param name="schemaPath"> The path of the xml schema where the database has to be validate with</param>
        /// <returns> TRUE : If it is patible. FALSE: if some error is founded validating or reading the database</returns>
        private static bool Validate(XmlReader reader, string schemaPath) {
            // Returns false on any reported schema violation, and also on any exception while
            // loading the schema or reading the file.
            XmlReader objXmlReader = null;

            try {
                XmlSchemaSet objSchemaSet = new XmlSchemaSet();
                // A null target namespace lets the schema's own target namespace apply.
                objSchemaSet.Add(null, schemaPath);

                XmlReaderSettings readerSettings = new XmlReaderSettings();
                readerSettings.ValidationType = ValidationType.Schema;
                readerSettings.Schemas = objSchemaSet;

                readerSettings.ValidationEventHandler += new ValidationEventHandler(ValidationHandler);

                objXmlReader = XmlReader.Create(reader, readerSettings);
                // Reset after the validating reader exists and before the first Read, because the
                // flag is static and shared.
                validationErrors = false;

                // Reading every node is what drives validation. ValidationHandler fires once per
                // violation found.
                while (objXmlReader.Read()) {
                    //Empty on purpose
                }
                reader.Close();

            } catch (Exception ex) {
                logger.Error("An error was found comparing the database and the schema", ex);
                validationErrors = true;

            } finally {
                if (objXmlReader != null) {
                    objXmlReader.Close();
                }
            }

            // True only when no handler call and no exception occurred during this run.
            return (!validationErrors);

        }
        /// <summary>
        /// Pregunta si el paquete es activo o no y entonces devole la respuesta
        /// </summary>
        /// <param name="update">the update with the name, version and id</param>
        /// <returns>true if is active or false if not</returns>
        private bool IsActive(Update update) {
            // Matches by name only, ignoring id and version. It returns true when any record of
            // that name is Active.
            XmlNode nodeUpdate = null;

            string name = update.Name;

            XmlElement element = query.DocumentElement;

            foreach (XmlNode node in element.ChildNodes) {
                if ((string.Compare(name, node.Attributes["name"].InnerText, true, CultureInfo.InvariantCulture) == 0) &&
                   (string.Compare(ConsActive, node.SelectSingleNode(ConsStatus).InnerText, true, CultureInfo.InvariantCulture) == 0)) {
                    nodeUpdate = node;
                    break;
                }
            }

            if (nodeUpdate != null) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Takes the first record with the package name, whatever its status. That record's Status
        /// moves into PreviousStatus and Status becomes Archived. Returns false when no name
        /// matches.
        /// </summary>
        private bool ChangeToArchived(Update update) {
            XmlNode nodeUpdate = null;
            XmlNode nodeUpdateStatus = null;
            XmlNode nodeUpdatePreviousStatus = null;

            XmlElement element = query.DocumentElement;
            string name = update.Package.Name;


            foreach (XmlNode node in element.ChildNodes) {
                if ((string.Compare(name, node.Attributes["name"].InnerText, true, CultureInfo.InvariantCulture) == 0)) {
                    nodeUpdate = node;
                    break;
                }
            }

            if (nodeUpdate == null) {
                return false;
            }

            nodeUpdateStatus = nodeUpdate.SelectSingleNode(ConsStatus);
            nodeUpdatePreviousStatus = nodeUpdate.SelectSingleNode(ConsPreviousStatus);
            nodeUpdatePreviousStatus.InnerText = nodeUpdateStatus.InnerText;
            nodeUpdateStatus.InnerText = ConsArchived;
            return true;
        }
        /// <summary>
        /// The purpose of this method is to delete a package from the memory, looking it up by the id of the update.
        /// If the package can not be deleted, an InvalidUpdateException is thrown
        /// </summary>
        /// <param name="update">the update that has to be deleted</param>
        public void DeleteLocation(Update update) {

            // Removes the first record whose id matches; name and version play no part in the
            // match. The package files stay on disk, and the update is not added to
            // deletedUpdates.
            try {
                logger.Information("Starting to delete the next package: " + update.Package.Id);

                // Lowered to match the ids lowercased at load; the comparison also ignores case.
                string id = update.Id.ToLower();
                string name = update.Name;
                string version = update.Version;
                XmlNode nodeUpdate = null;
                XmlElement element = query.DocumentElement;

                foreach (XmlNode node in element.ChildNodes) {
                    if ((string.Compare(id, node.Attributes["id"].InnerText, true, CultureInfo.InvariantCulture) == 0)) {
                        nodeUpdate = node;
                        break;
                    }
                }

                // With no match nodeUpdate is null, so this throws, and the catch turns the
                // failure into InvalidUpdateException.
                element.RemoveChild(nodeUpdate);
                logger.Information("the package: " + update.Package.Id + " was deleted from the memory");

            } catch (Exception ex) {
                logger.Error("the package was not deleted from the memory, because is invalid in the database", ex);
                throw new InvalidUpdateException("Invalid update, it can not be deleted");
            }
        }

        /// <summary>
        /// Same as DeleteLocation, but takes the id string directly.
        /// </summary>
        public void DeleteLocationID(string updateID) {

            try {
                logger.Information("Starting to delete the next package: " + updateID);

                string id = updateID.ToLower();
                XmlNode nodeUpdate = null;
                XmlElement element = query.DocumentElement;

                foreach (XmlNode node in element.ChildNodes) {
                    if ((string.Compare(id, node.Attributes["id"].InnerText, true, CultureInfo.InvariantCulture) == 0)) {
                        nodeUpdate = node;
                        break;
                    }
                }

                element.RemoveChild(nodeUpdate);
                logger.Information("the package: " + updateID + " was deleted from the memory");

            } catch (Exception ex) {
                logger.Error("the package was not deleted from the memory, because is invalid in the database", ex);
                throw new InvalidUpdateException("Invalid update, it can not be deleted");
            }
        }

        /// <summary>
        /// True when any Hidden record has this trimmed name. A blank name gives false. packageID
        /// is used only in the log line. Any exception, such as a null name, is reported as
        /// InvalidUpdateException.
        /// </summary>
        public bool IsExistSameNameHidden(string packageID, string packageName) {

            try {
                logger.Information("Starting to validate the package name and version is used before: " + packageID);

                string name = packageName.Trim();
                XmlElement element = query.DocumentElement;

                if (name.Trim().Length == 0) {
                    return false;
                }

                foreach (XmlNode node in element.ChildNodes) {
                    if ((string.Compare(name, node.Attributes["name"].InnerText, true, CultureInfo.InvariantCulture) == 0) &&
                       (string.Compare(ConsHidden, node.SelectSingleNode(ConsStatus).InnerText, true, CultureInfo.InvariantCulture) == 0)) {
                        return true;
                    }
                }
                return false;
            } catch (Exception ex) {
                logger.Error("the package was not deleted from the memory, because is invalid in the database", ex);
                throw new InvalidUpdateException("Invalid update, it can not be deleted");
            }
        }

        /// <summary>
        /// Deletes a folder from the file system
        /// the path has to exists in order to delete it
        /// </summary>
        /// <param name="LocalPath"> path to the package in the db </param>
        private void DeleteFilesPackage(string LocalPath) {
            // Removes the folder recursively only when it exists and Tools.ValidDirectory accepts
            // it. A null path does nothing, and errors are logged without being rethrown.
            try {
                if (LocalPath == null) {
                    return;
                }

                if (Directory.Exists(LocalPath) && Gui.Util.Tools.ValidDirectory(LocalPath)) {
                    Directory.Delete(LocalPath, true);
                }

            } catch (Exception e) {
                logger.Error("The files of the package can not be deleted in package: " + LocalPath, e);
            }
        }

        /// <summary>
        /// Deletes a package from the database only, this will not delete it from the file system
        /// </summary>
        /// <param name="localpath"> path to the package in the db </param>
        private void Delete(string localpath) {
            // Matches the stored LocalPath ignoring case and removes the first match from memory
            // only. When nothing matches, RemoveChild throws and the error is only logged, so a
            // caller such as CleanUpDatabase keeps going.
            try {

                XmlNode nodeUpdate = null;
                XmlElement element = query.DocumentElement;

                foreach (XmlNode node in element.ChildNodes) {
                    if ((string.Compare(localpath, node.SelectSingleNode("LocalPath").InnerText, true, CultureInfo.InvariantCulture) == 0)) {
                        nodeUpdate = node;
                        break;
                    }
                }

                element.RemoveChild(nodeUpdate);
                logger.Information("the package with the LocalPath: " + localpath + " was deleted correctly from the memory");

            } catch (Exception ex) {
                logger.Error("the package was not deleted from because the local path was not found: " + localpath, ex);
            }
        }

        /// <summary>
        /// Checks every Active, Archived and Test record against its files; Hidden and Draft
        /// records are never checked. A record whose descriptor cannot be parsed is removed along
        /// with its folder. So is a record whose descriptor parses but names a missing installer,
        /// default readme, default license or external file. Records that could not even be built
        /// into an Update are removed afterwards, along with their parent folders. The result is
        /// then saved.
        /// </summary>
        private void CleanUpDatabase() {
            if (this.hasBeenCleaned) {
                return;
            }

            try {
                // Filled through ref by GetPackagesByStatus with the stored LocalPath of each
                // record that failed to load.
                List<string> arDeleteUpdates = new List<string>();

                Update[] active = GetPackagesByStatus(ref arDeleteUpdates, UpdateStatus.Active);
                Update[] archived = GetPackagesByStatus(ref arDeleteUpdates, UpdateStatus.Archived);
                Update[] test = GetPackagesByStatus(ref arDeleteUpdates, UpdateStatus.Test);

                ArrayList al = new ArrayList();
                // The arrays can hold null slots at the end. GetPackagesByStatus sizes each array
                // to the number of matches but skips records that fail to load, which is why each
                // entry is null-checked below.
                al = new ArrayList(active);
                al.AddRange(new ArrayList(archived));
                al.AddRange(new ArrayList(test));

                Update u = null;

                PackageProcessor packageP = new PackageProcessor();
                packageP.Logger = logger;
                string name = null;
                bool floag = false;
                string installerId = null;
                string readmeId = null;
                string licenseId = null;

                // Any exception here, for example from Delete(Update) finding no matching record,
                // jumps to the generic catch. That ends the loop and skips both the failed-load
                // removals and SaveChanges.
                for (int i = 0; i < al.Count; i++) {

                    if (al[i] != null) {
                        u = al[i] as Update;
                        floag = false;
                        // LocalPath of an Update is the full path of its descriptor file, so files
                        // named in the descriptor are looked up in that same folder.
                        packageP.File = u.LocalPath;
                        packageP.LoadFromFile();

                        // A null Package means the descriptor could not be read as a package.
                        if (packageP.Package == null) {
                            // Rebuilds the relative form stored in the LocalPath element. For
                            // D:\Repo\pkg1\pkg1.xml with FileName pkg1.xml, folderName is pkg1,
                            // and Delete receives \pkg1\pkg1.xml.
                            string path1 = Path.GetDirectoryName(u.LocalPath);
                            string[] pathSplit = path1.Split('\\');
                            string folderName = pathSplit[pathSplit.Length - 1];
                            Delete("\\" + folderName + "\\" + u.FileName);
                            // This overload deletes the folder only when the update's LocalPath
                            // contains its Id.
                            DeleteFilesPackage(u);
                            continue;
                        }

                        // All installers must exist next to the descriptor. The first missing one
                        // removes the record, deletes the folder and lists the update as deleted,
                        // and floag stops the remaining checks for it.
                        for (int j = 0; j < packageP.Package.Files.Installers.Count; j++) {
                            name = packageP.Package.Files.Installers[j].Name;

                            if (System.IO.File.Exists(Path.GetDirectoryName(u.LocalPath) + "\\" + name)) {
                                continue;
                            }

                            Delete(u);
                            floag = true;
                            break;
                        }

                        if (!floag) {
                            //get the default readme
                            readmeId = packageP.Package.Files.Readmes.Default.ToString();

                            //verify readme default exist
                            for (int j = 0; j < packageP.Package.Files.Readmes.Count; j++) {
                                // Only the readme whose Id equals the declared default is checked.
                                // If no readme carries that Id, nothing is removed on readme
                                // grounds.
                                if (String.Compare(packageP.Package.Files.Readmes[j].Id.ToString(), readmeId, true, CultureInfo.InvariantCulture) == 0) {
                                    name = packageP.Package.Files.Readmes[j].Name;
                                    if (System.IO.File.Exists(Path.GetDirectoryName(u.LocalPath) + "\\" + name)) {
                                        break;
                                    }

                                    Delete(u);
                                    floag = true;
                                    break;
                                }
                            }

                            if (!floag) {
                                // Licenses are optional. With none declared, the check goes
                                // straight to externals.
                                if (packageP.Package.Files.Licenses != null) {
                                    //get the default license
                                    licenseId = packageP.Package.Files.Licenses.Default.ToString();

                                    //verify license default exist
                                    for (int j = 0; j < packageP.Package.Files.Licenses.Count; j++) {
                                        if (String.Compare(packageP.Package.Files.Licenses[j].Id.ToString(), licenseId, true, CultureInfo.InvariantCulture) == 0) {
                                            name = packageP.Package.Files.Licenses[j].Name;

                                            if (System.IO.File.Exists(Path.GetDirectoryName(u.LocalPath) + "\\" + name)) {
                                                break;
                                            }
                                            Delete(u);
                                            floag = true;
                                            break;
                                        }
                                    }
                                    // Once the record is removed, the externals check is skipped
                                    // for it.
                                    if (floag) {
                                        continue;
                                    }
                                }

                                // Every external file must exist; the first missing one removes
                                // the record.
                                if (packageP.Package.Files.Externals != null) {
                                    //verify external is exist
                                    for (int j = 0; j < packageP.Package.Files.Externals.Count; j++) {
                                        name = packageP.Package.Files.Externals[j].Name;

                                        if (System.IO.File.Exists(Path.GetDirectoryName(u.LocalPath) + "\\" + name)) {
                                            continue;
                                        }

                                        Delete(u);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                // Processes the records that failed to build an Update. Each one is removed by its
                // stored relative path, and its package folder is deleted.
                foreach (string localpath in arDeleteUpdates) {
                    Delete(localpath);
                    if (localpath != "") {
                        // At least three parts means a \folder\file form. For example,
                        // \pkg1\pkg1.xml splits into an empty part, pkg1 and pkg1.xml.
                        string[] aTestForMTMOSDesc = localpath.Split('\\');
                        if (aTestForMTMOSDesc.Length >= 3) {
                            // For example, D:\Repo plus \pkg1\pkg1.xml, whose parent D:\Repo\pkg1
                            // is the folder to delete.
                            String LocalDir = SettingsManager.SettingsManager.Instance.LocalRepositoryLocation + localpath;
                            if (Directory.Exists(Directory.GetParent(LocalDir).FullName)) {
                                try {
                                    DirectoryInfo diRepository = new DirectoryInfo((SettingsManager.SettingsManager.Instance.LocalRepositoryLocation));
                                    // The repository folder itself is never deleted, only a
                                    // package folder below it. Failures are ignored.
                                    if (Directory.GetParent(LocalDir).FullName != diRepository.FullName) {
                                        Directory.Delete(Directory.GetParent(LocalDir).FullName, true);
                                    }
                                } catch (Exception e) {
                                }
                            }
                        }
                    }
                }

                // Saves even when nothing was removed. A SavingDatabaseException is rethrown; any
                // other failure is only logged.
                this.SaveChanges();
            } catch (SavingDatabaseException ex) {
                logger.Error("the database can not be saved in the CleanUp", ex);
                throw ex;
            } catch (Exception ex) {
                logger.Error("Some thing failure in CleanUp of local repository", ex);
            }
        }

        /// <summary>
        /// Private method to change the update and desciptor status based on the settings  
        /// </summary>        
        private void ChangeUpdateStatus(Update u) {
            //Check preferences for default installation and reset update/descriptor status
            UpdateStatus updateStatus = settings.DefaultUpdateStatus;
            // Copies the default status, severity and license display from settings onto the
            // update before it is stored. A setting outside the listed cases leaves the update's
            // own value as it was; for example, a Hidden or Draft default status, or a Default
            // severity.
            SeverityType updateSeverity = settings.DefaultUpdateSeverity;
            DisplayUpdateLicense DisplayLicense = settings.DefaultUpdateLicenseDisplay;

            //STEP1: ==Change Update Status==
            switch (updateStatus) {
                case UpdateStatus.Active:
                    u.Status = UpdateStatus.Active;
                    break;
                case UpdateStatus.Archived:
                    u.Status = UpdateStatus.Archived;
                    break;
                case UpdateStatus.Test:
                    u.Status = UpdateStatus.Test;
                    break;
            }

            //STEP2: ==Change Update Severity==
            switch (updateSeverity) {
                case SeverityType.Critical:
                    u.Severity = SeverityType.Critical;
                    break;
                case SeverityType.Recommended:
                    u.Severity = SeverityType.Recommended;
                    break;
                case SeverityType.Optional:
                    u.Severity = SeverityType.Optional;
                    break;
            }
            //STEP3: ==Change License Display
            switch (DisplayLicense) {
                case DisplayUpdateLicense.Display:
                    u.DisplayLicense = DisplayUpdateLicense.Display;
                    break;
                case DisplayUpdateLicense.NotDisplay:
                    u.DisplayLicense = DisplayUpdateLicense.NotDisplay;
                    break;
            }
             
        }

        /// <summary>
        /// Private method to change the update's descriptor based on the settings. 
        /// Change the install behavior based on the defaults set on the settings via RC or slient mode commands
        /// </summary>        
        private void ChangeUpdateDescriptor(Update u) {
            //Check preferences for default installation and reset update/descriptor status
            SeverityType updateSeverity = settings.DefaultUpdateSeverity;
            // Only the package's Severity.Type is overwritten from the default severity. A default
            // outside Critical, Recommended and Optional leaves it unchanged, and any failure,
            // such as a null Package, is logged and ignored.
            XmlDocument doc = new XmlDocument();

            try {
                //STEP1: ==Change Update Severity in descriptor==
                switch (updateSeverity) {
                    case SeverityType.Critical:
                        u.Package.Severity.Type = SeverityType.Critical;
                        break;
                    case SeverityType.Recommended:
                        u.Package.Severity.Type = SeverityType.Recommended;
                        break;
                    case SeverityType.Optional:
                        u.Package.Severity.Type = SeverityType.Optional;
                        break;
                }
               
            } catch (Exception e) {
                logger.Error("update's decriptor  failed to update : " + u.LocalPath, e); 
                return;
            }
        }

        /// <summary>
        /// The purpose of this method is to delete a repository folder from the file system ,
        ///  if there is any problem, it will log and go back to execution 
        /// </summary>
        /// <param name="update">the update whose LocalPath points to the update Description file, xml2 file</param>
        public void DeleteFilesPackage(Update update) {
            // Runs only when the descriptor's folder exists. It logs and returns on any error.
            try {
                if (update.LocalPath == null || !Directory.Exists(Path.GetDirectoryName(update.LocalPath))) {
                    return;
                }

                // Contains is case-sensitive. For LocalPath D:\Repo\abc12\abc12.xml and Id abc12,
                // the folder D:\Repo\abc12 is deleted, while Id ABC12 would leave it in place.
                if (update.Id != "" && update.LocalPath.Contains(update.Id)) {
                    Directory.Delete(Path.GetDirectoryName(update.LocalPath), true);
                }
            } catch (Exception e) {
                logger.Error("The files of the package can not be deleted in package: " + update.LocalPath, e);
            }
        }

        /// <summary>
        /// The purpose of this method is to delete an Update from the database passing at parameter the update with his specifications :
        /// id,name,version and the status. If there is not any package that achieves whit the request, the method will diga it .
        /// In other hand, if the update is deleted correctly, the method will log it 
        /// </summary>
        /// <param name="update"> The update with his specifications(id, name, version,status) to delete from the database </param>
        public void Delete(Update update) {

            // Matches id, name and version together. When no record matches, RemoveChild throws
            // before any files are touched, and the caller gets InvalidUpdateException.
            try {
                logger.Information("Starting to delete the next package: " + update.Package.Id);

                string id = update.Id.ToLower();
                string name = update.Name;
                string version = update.Version;
                XmlNode nodeUpdate = null;
                XmlElement element = query.DocumentElement;

                foreach (XmlNode node in element.ChildNodes) {
                    if ((string.Compare(id, node.Attributes["id"].InnerText, true, CultureInfo.InvariantCulture) == 0) &&
                       (string.Compare(name, node.Attributes["name"].InnerText, true, CultureInfo.InvariantCulture) == 0) &&
                       (string.Compare(version, node.SelectSingleNode("Version").InnerText, true, CultureInfo.InvariantCulture) == 0)) {
                        nodeUpdate = node;
                        break;
                    }
                }

                element.RemoveChild(nodeUpdate);
                logger.Information("the package: " + update.Package.Id + " was deleted from the memory");

                // Only after the record is gone from memory are the folder deleted and the update
                // listed as deleted. Duplicates are not filtered out here.
                this.DeleteFilesPackage(update);
                this.deletedUpdates.Add(update);

            } catch (Exception ex) {
                logger.Error("the package was not deleted from the memory, because is invalid in the database", ex);
                throw new InvalidUpdateException("Invalid update, it can not be deleted");
            }
        }
        /// <summary>
        /// Insert a new Update  in the database. First change the Update and Descriptors
        /// based on the defaults the user has set throug RC or Silent mode settings.
        /// </summary>
        /// <param name="update"> a new Update Object</param>
        /// @throw new InvalidUpdateException
        public void Insert(Update update) {
            // The settings defaults are applied first, so the stored record and the later
            // descriptor rewrite in SaveChanges carry them. Failures from any step reach the
            // caller unchanged.
            try {
                this.ChangeUpdateStatus(update);
                this.ChangeUpdateDescriptor(update);
                InsertPackage(update);
            } catch (Exception e) {
                throw e;
            }

            logger.Information("the insert process was finished correctly");

        }

        public void CreateUpdate(Update update) {
            try {
                logger.Information("Starting to insert a package in the database with the level of Insert");

                // Adds the update's record through GetElement without the duplicate, hidden and
                // name-version checks that InsertPackage makes first.
                update.GetElement(this.query);

            } catch (Exception ex) {
                logger.Error("the update to insert is invalid", ex);
                throw ex;
            }

            logger.Information("the insert process was finished correctly");
        }

        public void AddToDeletedUpdatesList(Update update) {
            // A null update is ignored. Ids are compared with ==, which is case-sensitive.
            if (update != null) {
                bool floag = false;

                foreach (Update tmp in deletedUpdates) {
                    if (tmp.Id == update.Id) {
                        floag = true;
                        break;
                    }
                }
                if (!floag) {
                    deletedUpdates.Add(update);
                }
            }
        }

        /// <summary>
        /// The purpose of this method is to search packages in database filtering by the status passed in the parameter -> If it is not any package that achieves with the
        /// requirements, it will be returned an empty array of PackagesBeans. The local paths of the packages that can not be loaded are added to arDeleteUpdates
        /// </summary>
        /// <param name="arDeleteUpdates"> the list that collects the local paths of the invalid packages </param>
        /// <param name="status"> the status to filter the packages </param>
        /// <returns>Array with all packages that matches with the status passed in the parameter </returns>
        public Update[] GetPackagesByStatus(ref List<string> arDeleteUpdates, UpdateStatus status) {
            // Any status other than Active, Archived, Test or Draft is treated as Hidden.
            int i = 0;
            Update update = null;
            string statusStr = null;
            Update[] updates = null;



            if (status == UpdateStatus.Active) {
                logger.Information("Starting to get packages with status Active");
                statusStr = ConsActive;

            } else if (status == UpdateStatus.Archived) {
                logger.Information("Starting to get packages with status Archived");
                statusStr = ConsArchived;
            } else if (status == UpdateStatus.Test) {
                logger.Information("Starting to get packages with status Test");
                statusStr = ConsTest;
            } else if (status == UpdateStatus.Draft) {
                logger.Information("Starting to get packages with status Draft");
                statusStr = ConsDraft;
            } else {
                logger.Information("Starting to get packages with status Hidden");
                statusStr = ConsHidden;
            }

            // The path starts at the document node, so it selects Package children of the Database
            // root whose Status text equals statusStr exactly.
            expr = nav.Compile("Database/Package[Status='" + statusStr + "']");
            XPathNodeIterator it = nav.Select(expr);

            if (it != null) {
                string updatePath = "";

                // Sized to the number of matches. Each skipped record leaves a null slot at the
                // end of the array.
                updates = new Update[it.Count];
                while (it.MoveNext()) {
                    try {
                        // Update fills updatePath through ref. It is reset first so that a path
                        // left over from the previous record is not queued again.
                        updatePath = "";
                        update = new Update(it.Current, ref updatePath);

                    } catch (InvalidUpdateException iue) {
                        // When the repository folder is reachable, a bad record is queued by its
                        // path and the loop moves on. When the folder is unreachable, a warning is
                        // shown and an empty array is returned.
                        if (Directory.Exists(settings.LocalRepositoryLocation)) {
                            if (!arDeleteUpdates.Contains(updatePath)) {
                                arDeleteUpdates.Add(updatePath);
                            }


                            logger.Error("Failed to load update, will delete corresponding record from repository. path:" + updatePath, iue);
                            continue;
                        } else {
                            //unable to connect repository.
                            string info = ResourcesManager.TranslatedStrings.GetString("SNP_UNABLETOCONNECTREPOSITORY");
                            string title = ResourcesManager.TranslatedStrings.GetString("PRODUCT_NAME_TEXT");
                            string type = ResourcesManager.TranslatedStrings.GetString("MASTHEAD_WARNING");
                            VelnelixMessageBox.ShowMessage(info, title, type, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            logger.Error("Could not connect to repository when loading updates! return empty result.", iue);
                            //if all updates are invalid -> should not display any updates.
                            updates = null;
                            updates = new Update[0];
                            break;
                        }
                    }

                    // Moves the iterator's current node to the second child of the Package and
                    // takes that node's text as the Version.
                    it.Current.MoveToFirstChild();
                    it.Current.MoveToNext();

                    update.Version = it.Current.Value;
                    updates[i++] = update;



                }
            } else {
                updates = new Update[0];
            }
            logger.Information("the updates were obtained correctly ");
            return updates;
        }

        /// <summary>
        /// The purpose of this method is to search packages in database filtering by the status passed in the parameter -> If it is not any package that achieves with the
        /// requirements, it will be returned an empty array of PackagesBeans
        /// </summary>
        /// <param name="status"> the status to filter the packages </param>
        /// <returns>Array with all packages that matches with the status passed in the parameter </returns>
        public Update[] GetPackagesByStatus(UpdateStatus status) {
            // Unlike the ref overload, a single invalid record makes this return an empty array
            // for the whole status.
            int i = 0;
            Update update = null;
            string statusStr = null;
            Update[] updates = null;



            if (status == UpdateStatus.Active) {
                logger.Information("Starting to get packages with status Active");
                statusStr = ConsActive;

            } else if (status == UpdateStatus.Archived) {
                logger.Information("Starting to get packages with status Archived");
                statusStr = ConsArchived;
            } else if (status == UpdateStatus.Test) {
                logger.Information("Starting to get packages with status Test");
                statusStr = ConsTest;
            } else if (status == UpdateStatus.Draft) {
                logger.Information("Starting to get packages with status Draft");
                statusStr = ConsDraft;
            } else {
                logger.Information("Starting to get packages with status Hidden");
                statusStr = ConsHidden;
            }

            expr = nav.Compile("Database/Package[Status='" + statusStr + "']");
            XPathNodeIterator it = nav.Select(expr);

            if (it != null) {
                updates = new Update[it.Count];
                while (it.MoveNext()) {
                    try {
                        update = new Update(it.Current);

                    } catch (InvalidUpdateException iue) {

                        logger.Error("Find invalid update while searching for status: " + status.ToString(), iue);
                        updates = null;
                        updates = new Update[0];
                        break;

                    }

                    it.Current.MoveToFirstChild();
                    it.Current.MoveToNext();

                    update.Version = it.Current.Value;
                    updates[i++] = update;



                }
            } else {
                updates = new Update[0];
            }
            logger.Information("the updates were obtained correctly ");
            return updates;
        }

        /// <summary>
        /// Groups Quest-type records (type compared ignoring case) that are neither Draft nor
        /// Hidden by each machine/OS pair listed under SystemCompatibility. One TinyUpdate object
        /// is shared by every pair of its record.
        /// </summary>
        public Dictionary<Triplet, List<TinyUpdate>> GetTripletTinyUpdates() {
            Dictionary<Triplet, List<TinyUpdate>> dictRet = new Dictionary<Triplet, List<TinyUpdate>>();

            if (query.DocumentElement != null) {
                foreach (XmlNode node in query.DocumentElement.ChildNodes) {
                    if (node.SelectSingleNode("Type").InnerText.Equals("Quest", StringComparison.InvariantCultureIgnoreCase) &&
                        !node.SelectSingleNode(ConsStatus).InnerText.Equals(ConsDraft, StringComparison.InvariantCultureIgnoreCase) &&
                        !node.SelectSingleNode(ConsStatus).InnerText.Equals(ConsHidden, StringComparison.InvariantCultureIgnoreCase)) {
                        // get TinyUpdate
                        TinyUpdate tu = new TinyUpdate();
                        tu.Id = node.Attributes["id"].InnerText;
                        tu.Name = node.Attributes["name"].InnerText;
                        tu.Title = node.Attributes["description"].InnerText;
                        tu.Version = new Beans.Version(node.SelectSingleNode("Version").InnerText.ToLowerInvariant());
                        // The match is case-sensitive, so any other text, including lowercase
                        // forms, gives Default.
                        switch (node.SelectSingleNode("Severity").InnerText) {
                            case "Critical":
                                tu.Severity = SeverityType.Critical;
                                break;
                            case "Recommended":
                                tu.Severity = SeverityType.Recommended;
                                break;
                            case "Optional":
                                tu.Severity = SeverityType.Optional;
                                break;
                            default:
                                tu.Severity = SeverityType.Default;
                                break;
                        }
                        // long.Parse throws on a missing or non-numeric Size, and that exception
                        // is not caught here.
                        tu.Size = long.Parse(node.SelectSingleNode("Size").InnerText);
                        // The leading backslash is dropped because Path.Combine returns a rooted
                        // second argument unchanged. For example, \pkg1\pkg1.xml joined to D:\Repo
                        // gives D:\Repo\pkg1\pkg1.xml.
                        tu.Path = Path.Combine(settings.LocalRepositoryLocation, node.SelectSingleNode("LocalPath").InnerText.Substring(1));

                        // Get its SYSTEMs
                        foreach (XmlNode node1 in node.SelectSingleNode(SystemCompatibility).ChildNodes) {
                            Triplet triple = new Triplet();

                            triple.MTM = node1.Attributes["mtm"].InnerText;
                            triple.OS = node1.Attributes["os"].InnerText;
                            triple.Desc = Gui.Util.Tools.GetDescriptionFromMTOS(triple.ToString("-"));

                            // The first sighting of a pair creates its list; later records with
                            // the same pair are added to that list.
                            if (!dictRet.ContainsKey(triple)) {
                                List<TinyUpdate> tusForThisTriplet = new List<TinyUpdate>();
                                dictRet.Add(triple, tusForThisTriplet);
                            }

                            dictRet[triple].Add(tu);
                        }
                    }
                }
            }

            return dictRet;
        }
        /// <summary>
        /// The purpose of this method is asking to the database if the update is revised,
        /// name version id are comparate
        /// </summary>
        /// <param name="update">update</param>
        /// <returns>the result of the revision check</returns>
        public bool IsRevised(Update update) {

            // Finds the record with the same id, name and version. It returns true when both file
            // names share the part before _2_ but differ after it.
            bool result = false;

            try {
                string id = update.Id.ToLower();
                string name = update.Name;
                string version = update.Version;
                string filename = update.FileName;

                XmlElement element = query.DocumentElement;

                foreach (XmlNode node in element.ChildNodes) {
                    if (String.Compare(id, node.Attributes["id"].InnerText, true, CultureInfo.InvariantCulture) == 0 &&
                        String.Compare(name, node.Attributes["name"].InnerText, true, CultureInfo.InvariantCulture) == 0 &&
                        String.Compare(version, node.SelectSingleNode("Version").InnerText, true, CultureInfo.InvariantCulture) == 0) {
                        // A file name without _2_ makes IndexOf return -1, Substring throws, and
                        // the empty catch leaves the result false.
                        string tmpFileName = filename.Substring(0, filename.IndexOf("_2_"));
                        if (!node.SelectSingleNode("FileName").InnerText.StartsWith(tmpFileName)) {
                            break;
                        }
                        // For incoming pkg1_2_b.xml and stored pkg1_2_a.xml, the prefix is pkg1,
                        // and the remainders are b and a. They differ, so the result is true. An
                        // empty incoming remainder keeps it false.
                        string databasefile = filename.Replace("_2_", "").Replace(".xml", "").Replace(tmpFileName, "");
                        if (databasefile != "") {
                            result = databasefile != node.SelectSingleNode("FileName").InnerText.Replace("_2_", "").Replace(".xml", "").Replace(tmpFileName, "");
                        }
                        break;
                    }
                }

            } catch (Exception) {
            }
            return result;
        }

        /// <summary>
        /// The purppose of this method is the assing a triplet in a package in the database,
        /// </summary>
        /// <param name="update"> the update with the name, version and id</param>
        /// <param name="triplet"> the triplet with the MTM, OS and Desc if it is necesary</param>
        public void Assign(Update update, Triplet triplet) {
            // Adds a System element for the pair to the record matched by id, name and version.
            // Only MTM and OS are stored; Desc appears only in the logs.
            try {
                string id = update.Id.ToLower();
                string name = update.Name;
                string version = update.Version;

                XmlNode nodeUpdate = null;
                XmlNode nodesys = null;
                XmlNode selectnode = null;
                XmlElement element = query.DocumentElement;

                XmlAttribute attmtm = null;
                XmlAttribute attos = null;

                logger.Information("Starting to assing a triplet mtm=" + triplet.MTM + " os=" + triplet.OS + " desc=" + triplet.Desc + " in the package: " + update.Package.Id);
                foreach (XmlNode node in element.ChildNodes) {
                    if ((string.Compare(id, node.Attributes["id"].InnerText, true, CultureInfo.InvariantCulture) == 0) &&
                       (string.Compare(name, node.Attributes["name"].InnerText, true, CultureInfo.InvariantCulture) == 0) &&
                       (string.Compare(version, node.SelectSingleNode("Version").InnerText, true, CultureInfo.InvariantCulture) == 0)) {
                        nodeUpdate = node;
                        break;
                    }
                }

                // With no matching record nodeUpdate is null, and this throws
                // InvalidUpdateException through the catch below.
                selectnode = nodeUpdate.SelectSingleNode(SystemCompatibility);

                foreach (XmlNode node in selectnode) {
                    if ((string.Compare(triplet.MTM, node.Attributes["mtm"].InnerText, true, CultureInfo.InvariantCulture) == 0) &&
                       (string.Compare(triplet.OS, node.Attributes["os"].InnerText, true, CultureInfo.InvariantCulture) == 0)) {
                        nodesys = node;
                        break;
                    }
                }

                // A pair already present, compared ignoring case, is refused with
                // InvalidTripletException, which passes through the catch unchanged.
                if (nodesys != null) {
                    throw new InvalidTripletException("the triplet already exist");
                }
                nodesys = this.query.CreateNode(XmlNodeType.Element, "System", "");
                attmtm = this.query.CreateAttribute("", "mtm", "");
                attos = this.query.CreateAttribute("", "os", "");
                attmtm.InnerText = triplet.MTM;
                attos.InnerText = triplet.OS;
                nodesys.Attributes.Append(attmtm);
                nodesys.Attributes.Append(attos);
                selectnode.AppendChild(nodesys);

                logger.Information("the triplet mtm = " + triplet.MTM + " os= " + triplet.OS + " desc = " + triplet.Desc + " in the package: " + update.Package.Id + " was assigned correctly");

            } catch (Exception ex) {
                if (ex is InvalidTripletException) {
                    logger.Warning("the triplet was not inserted because some value is invalid: the triplet already exist");
                    throw ex;
                }
                logger.Error("the triplet was not inserted because some value is invalid", ex);
                throw new InvalidUpdateException("Invalid update, it can not be changed");
            }
        }

        /// <summary>
        /// The purppose of this method is the unassing a triplet in a package in the database,
        /// if the operation does not compasshed the atributs given, the method will diga that
        /// the update that is trying to unassing was not deleted. If the method can unassing the triplet
        /// it  will be logged it
        /// </summary>
        /// <param name="update"> the update with the name, version and id</param>
        /// <param name="triplet"> the triplet with the MTM, OS and Desc if it is necesary</param>
        public void Unassign(Update update, Triplet triplet) {
            // Removes the first System element whose mtm and os match ignoring case. A missing
            // record or pair makes a call below throw, and the catch reports it as
            // InvalidUpdateException.
            try {
                string id = update.Id.ToLower();
                string name = update.Name;
                string version = update.Version;

                XmlNode nodeUpdate = null;
                XmlNode nodesys = null;
                XmlNode selectnode = null;
                XmlElement element = query.DocumentElement;
                logger.Information("Starting to unassing a triplet mtm = " + triplet.MTM + " os =" + triplet.OS + " desc = " + triplet.Desc + " in the package: " + update.Package.Id);

                foreach (XmlNode node in element.ChildNodes) {
                    if ((string.Compare(id, node.Attributes["id"].InnerText, true, CultureInfo.InvariantCulture) == 0) &&
                       (string.Compare(name, node.Attributes["name"].InnerText, true, CultureInfo.InvariantCulture) == 0) &&
                       (string.Compare(version, node.SelectSingleNode("Version").InnerText, true, CultureInfo.InvariantCulture) == 0)) {
                        nodeUpdate = node;
                        break;
                    }
                }

                selectnode = nodeUpdate.SelectSingleNode(SystemCompatibility);

                foreach (XmlNode node in selectnode) {
                    if ((string.Compare(triplet.MTM, node.Attributes["mtm"].InnerText, true, CultureInfo.InvariantCulture) == 0) &&
                       (string.Compare(triplet.OS, node.Attributes["os"].InnerText, true, CultureInfo.InvariantCulture) == 0)) {
                        nodesys = node;
                        break;
                    }
                }

                selectnode.RemoveChild(nodesys);
                logger.Information("the triplet mtm = " + triplet.MTM + " os = " + triplet.OS + " desc = " + triplet.Desc + " in the package: " + update.Package.Id + " was unassigned correctly");

            } catch (Exception ex) {
                logger.Error("the triplet was not Unassigned because some value is invalid", ex);
                throw new InvalidUpdateException("Invalid update, the triplet can not be unassigned");

            }
        }

        /// <summary>
        /// The purpose of this method is to save the changes executed in the database
        /// </summary>
        public void SaveChanges() {
            // Recreates the folder and an empty file if they are gone, then writes the whole
            // document. Any failure, including one in the descriptor pass outside its per-record
            // catch, becomes SavingDatabaseException.
            try {
                if (!File.Exists(path)) {
                    if (!Directory.Exists(Path.GetDirectoryName(path))) {
                        Directory.CreateDirectory(Path.GetDirectoryName(path));
                    }
                    FileStream fs = File.Create(path);
                    fs.Close();
                }
                query.Save(path);

                // Must follow the save, because it reads the database back from disk to find each
                // record's severity.
                updateDescriptor();

            } catch (Exception ex) {
                logger.Error("the database has not been saved, some error has happened", ex);
                throw new SavingDatabaseException("The Database could not be saved");
            }
        }
        /// <summary>
        /// The purpose of this method is verify if exist the package .
        /// </summary>
        /// <param name="update">the update with the name, version and id</param>
        public bool ExistPackage(Update update) {
            // Matches by id only. Name and version are read but do not affect the result.
            XmlNode nodeUpdate = null;
            string id = update.Id.ToLower();
            string name = update.Name;
            string version = update.Version;

            XmlElement element = query.DocumentElement;

            foreach (XmlNode node in element.ChildNodes) {
                if ((string.Compare(id, node.Attributes["id"].InnerText, true, CultureInfo.InvariantCulture) == 0)) {
                    nodeUpdate = node;
                    break;
                }
            }

            if (nodeUpdate != null) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The purpose of this method is verify if exist the package to update XML2File and the Con2File.
        /// </summary>
        /// <param name="update">the update with the name, version and id</param>
        public void UpdatePackageXML2Path(Update update) {
            // When no record has the id, nothing changes and no error is raised.
            XmlNode nodeUpdate = null;
            foreach (XmlNode node in query.DocumentElement.SelectNodes("Package")) {
                // This id comparison is case-insensitive, like the other lookups, and stored ids
                // are already lower case.
                if (node.Attributes["id"] != null && string.Compare(node.Attributes["id"].Value, update.Id, true, CultureInfo.InvariantCulture) == 0) {
                    nodeUpdate = node;
                    break;
                }
            }
            if (nodeUpdate != null) {
                string oldXml2FileName = nodeUpdate.SelectSingleNode("FileName").InnerText;
                nodeUpdate.SelectSingleNode("FileName").InnerText = update.FileName;
                nodeUpdate.SelectSingleNode("LocalPath").InnerText = nodeUpdate.SelectSingleNode("LocalPath").InnerText.Replace(oldXml2FileName, update.FileName);
            }
        }
        /// <summary>
        /// The purpose of this method is verify if exist the package .
        /// </summary>
        /// <param name="updateID">The ID of the update</param>
        public bool ExistPackageID(string updateID, out string xml2FileName) {
            // The id is trimmed and lowercased. On a match the out parameter gets the stored
            // FileName; otherwise it stays empty.
            xml2FileName = "";

            XmlNode nodeUpdate = null;
            string id = updateID.Trim().ToLower();

            XmlElement element = query.DocumentElement;

            foreach (XmlNode node in element.ChildNodes) {
                if ((string.Compare(id, node.Attributes["id"].InnerText, true, CultureInfo.InvariantCulture) == 0)) {
                    xml2FileName = node.SelectSingleNode("FileName").InnerText;
                    nodeUpdate = node;
                    break;
                }
            }

            if (nodeUpdate != null) {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Same lookup as above, with the file name discarded.
        /// </summary>
        public bool ExistPackageID(string updateID) {
            string testString = "";

            return this.ExistPackageID(updateID, out testString);
        }
        /// <summary>
        /// The purpose of this method is to shut down the local repository.
        /// First it will save changes, later nullify the instance and area, and finally it will log that the 
        /// shut  down was  completed successfuly
        /// </summary>
        public void ShutDownDatabase() {

            // Saves first, then cleans up; the cleanup saves again if it runs. The instance is
            // cleared only when both succeed. A save failure becomes
            // LocalRepositoryDatabaseException. Any other failure is only logged and leaves the
            // instance in place.
            try {
                logger.Information("The local Repository is starting to shut down");
                this.SaveChanges();

                this.CleanUpDatabase();

                instance = null;
                logger.Information("The shut down of Local Repository was finished correctly");

            } catch (SavingDatabaseException ex) {
                logger.Error("the database can not be saved when it was finished", ex);
                throw new LocalRepositoryDatabaseException(ex.Message);         
            } catch (Exception ex) {
                logger.Error("the database can not be saved when it was finished", ex);
            } finally {
                // Runs whether or not the shutdown succeeded.
                if (Disconnect) {
                    unc.Disconnect();
                } else {
                    Disconnect = true;
                }
            }
        }

        /// <summary>
        /// Concatenates every Archived record with this name as name - description - Vversion. For
        /// example, two records give pkg1 - Driver - V1.0pkg1 - Driver - V1.1, with nothing between
        /// them. The result is empty when no record matches.
        /// </summary>
        public string GetArchivedUpdateEmailText(Update update) {
            string testString = "";

            XmlElement element = query.DocumentElement;

            foreach (XmlNode node in element.ChildNodes) {
                if (String.Compare(update.Name, node.Attributes["name"].InnerText, true, CultureInfo.InvariantCulture) == 0 &&
                    String.Compare(node.SelectSingleNode(ConsStatus).InnerText, ConsArchived, true, CultureInfo.InvariantCulture) == 0) {
                    testString += node.Attributes["name"].InnerText;
                    testString += " - ";
                    testString += node.Attributes["description"].InnerText;
                    testString += " - V";
                    testString += node.SelectSingleNode("Version").InnerText;
                }
            }

            return testString;
        }

        /// <summary>
        /// It will insert a hidden update, if the update already exists it will thow an exception
        /// </summary>        
        /// <param name="update"> the update to insert, with the hidden status</param>        
        /// @throw new InsertPackageException
        public void AddNewHiddenUpdateToDatabase(Update update) {

            // Refuses an id that is already stored. It then hides every stored record with the
            // same name before adding this update's record.
            try {
                logger.Information("Starting to insert a new hidden package in the database");
                if (this.ExistPackage(update)) {
                    throw new InvalidUpdateException("This Package already exist in the database");
                }
                this.HideUpdate(update);
                update.GetElement(query);
                string localrepository = SettingsManager.SettingsManager.Instance.LocalRepositoryLocation;
                // When a session folder for this id exists under tvursession, an empty hidden
                // urplaceholder.exe is created there. UnHideUpdate deletes that same file. A
                // failure here is only logged.
                if (System.IO.Directory.Exists(localrepository + "\\tvursession\\" + update.Id)) {
                    try {
                        System.IO.FileStream fs = new System.IO.FileStream(localrepository + "\\tvursession\\" + update.Id + "\\urplaceholder.exe", System.IO.FileMode.OpenOrCreate);
                        fs.Close();
                        System.IO.File.SetAttributes(localrepository + "\\tvursession\\" + update.Id + "\\urplaceholder.exe", System.IO.FileAttributes.Hidden);
                    } catch (Exception e) {
                        logger.Error("failed to clean session folder", e);
                    }
                }

            } catch (InvalidUpdateException ex) {
                logger.Error("the update to insert is invalid", ex);
                throw ex;
            } catch (Exception e) {
                logger.Error("the insertion of the new hidden package has failed", e);
                throw e;
            }
        }

        /// <summary>
        /// It will hide every package in the database with the name of the given update
        /// </summary>        
        /// <param name="update"> the update whose name identifies the packages to hide</param>        
        public void HideUpdate(Update update) {
            // Hides every record with this package name that is not already Hidden. Records that
            // are already hidden are skipped, so their PreviousStatus is not overwritten with
            // Hidden.
            logger.Information("Starting to hide the package");
            XmlElement element = query.DocumentElement;
            foreach (XmlNode node in element.ChildNodes) {
                if ((string.Compare(update.Package.Name, node.Attributes["name"].InnerText, true, CultureInfo.InvariantCulture) == 0) &&
                   (string.Compare(ConsHidden, node.SelectSingleNode(ConsStatus).InnerText, true, CultureInfo.InvariantCulture) != 0)) {
                    node.SelectSingleNode(ConsPreviousStatus).InnerText = node.SelectSingleNode(ConsStatus).InnerText;
                    node.SelectSingleNode(ConsStatus).InnerText = ConsHidden;
                }
            }
        }

        /// <summary>
        /// For each Hidden record with this name, all of its installer, external, readme and
        /// license files must exist. If they do, the old status is restored; if not, the record is
        /// removed from memory. Files on disk are left alone, and any error while loading the
        /// descriptor is rethrown.
        /// </summary>
        public void UnHideUpdate(Update update) {
            logger.Information("Starting to unhide the package");
            XmlElement element = query.DocumentElement;
            ArrayList al = new ArrayList();

            foreach (XmlNode node in element.ChildNodes) {
                if ((string.Compare(update.Package.Name, node.Attributes["name"].InnerText, true, CultureInfo.InvariantCulture) == 0) &&
                     (string.Compare(ConsHidden, node.SelectSingleNode(ConsStatus).InnerText, true, CultureInfo.InvariantCulture) == 0)) {
                    Update tmp = null;
                    XmlNode removableNode = null;
                    try {
                        // Builds the Update from the full descriptor path: the repository location
                        // plus the stored relative LocalPath.
                        tmp = new Update(Velnelix.SettingsManager.SettingsManager.Instance.LocalRepositoryLocation + node.SelectSingleNode("LocalPath").InnerText);
                        IList file = tmp.GetInstallerFiles();
                        IList ext = tmp.GetExternalFiles();
                        IList readme = tmp.GetReadmeFiles();
                        IList license = tmp.GetLicenseFiles();

                        if (file != null) {
                            foreach (FileToDownloadBean f in file) {
                                if (!System.IO.File.Exists(f.LocalPath)) {
                                    removableNode = node;
                                    break;
                                }
                            }
                        }
                        if (ext != null && removableNode == null) {
                            foreach (FileToDownloadBean f in ext) {
                                if (!File.Exists(f.LocalPath)) {
                                    removableNode = node;
                                    break;
                                }
                            }
                        }
                        if (readme != null && removableNode == null) {
                            foreach (FileToDownloadBean f in readme) {
                                if (!File.Exists(f.LocalPath)) {
                                    removableNode = node;
                                    break;
                                }
                            }
                        }
                        if (license != null && removableNode == null) {
                            foreach (FileToDownloadBean f in license) {
                                if (!File.Exists(f.LocalPath)) {
                                    removableNode = node;
                                    break;
                                }
                            }
                        }

                    } catch (Exception e) {
                        throw (e);
                    }

                    if (removableNode != null) {
                        al.Add(removableNode);
                        // The placeholder is deleted only when the given update's LocalPath lies
                        // under tvursession. Errors are ignored.
                        if (update.LocalPath.Contains("tvursession") && File.Exists(settings.LocalRepositoryLocation + "\\tvursession\\" + update.Id + "\\urplaceholder.exe")) {
                            try {
                                File.Delete(settings.LocalRepositoryLocation + "\\tvursession\\" + update.Id + "\\urplaceholder.exe"); 
                            } catch (Exception e){}
                        }
                    } else {
                        // Swaps the two values back, leaving PreviousStatus as Hidden.
                        node.SelectSingleNode(ConsStatus).InnerText = node.SelectSingleNode(ConsPreviousStatus).InnerText;
                        node.SelectSingleNode(ConsPreviousStatus).InnerText = ConsHidden;
                    }
                }

            }
            // Removal happens after the loop, because removing nodes while enumerating ChildNodes
            // would disturb the enumeration.
            foreach (Object node in al) {
                element.RemoveChild((XmlNode)node);
            }
        }

        /// <summary>
        /// it will update a package indentified by the package id,
        /// if the package doesnt exists, it will add that directly
        /// </summary>
        /// <param name="update">the update with the name, version and id</param>
        public void UpdatePackageToDatabase(Update update) {
            // Replace-or-add by Package.Id, compared ignoring case. The new record is always
            // appended at the end of the root, so its position changes.
            XmlNode nodeUpdate = null;
            string id = update.Package.Id;

            XmlElement element = query.DocumentElement;

            foreach (XmlNode node in element.ChildNodes) {
                if ((string.Compare(id, node.Attributes["id"].InnerText, true, CultureInfo.InvariantCulture) == 0)) {
                    nodeUpdate = node;
                    break;
                }
            }

            if (nodeUpdate != null) {
                element.RemoveChild(nodeUpdate);
            }
            update.GetElement(query);
        }

        /// <summary>
        /// it verifies if the given package is hidden or not
        /// </summary>
        /// <param name="update">the update with the name, version and id</param>
        /// <returns>true if it is hidden and false otherwise</returns>
        public bool IsHidden(Update update) {

            // Matches on the package name alone. It returns true when any record with that name is
            // Hidden.
            XmlElement element = query.DocumentElement;

            foreach (XmlNode node in element.ChildNodes) {
                if ((string.Compare(update.Package.Name, node.Attributes["name"].InnerText, true, CultureInfo.InvariantCulture) == 0) &&
                    (string.Compare(ConsHidden, node.SelectSingleNode(ConsStatus).InnerText, true, CultureInfo.InvariantCulture) == 0)) {

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The purpose of this method is to insert a new package in the database.
        /// If the insert is executed correctly, the method will log it, otherwise, the method will diga that it is an invalid update  
        /// </summary>
        /// <param name="update"> the update to insert </param>
        private void InsertPackage(Update update) {
            // Raises InvalidUpdateException when the id exists. When a same-name record is Hidden,
            // the new record starts Hidden with its own status kept in PreviousStatus. When the
            // same name and version already exist under another id, no record is added and
            // StatusDownload becomes Failed instead of an error.
            try {
                logger.Information("Starting to insert a package in the database with the level of Insert");
                if (this.ExistPackage(update)) {
                    throw new InvalidUpdateException("This Package already exist in the database");
                }

                if (IsHidden(update)) {
                    update.PreviousStatus = update.Status;
                    update.Status = UpdateStatus.Hidden;
                }
                if (this.ExistNameVersionPackage(update)) {
                    update.StatusDownload = DownloadStatus.Failed;
                } else {
                    update.GetElement(query);
                }


            } catch (InvalidUpdateException ex) {
                logger.Error("the update to insert is invalid", ex);
                throw ex;
            } catch (Exception ex) {
                logger.Error("the insertion of the package has failed", ex);
                // InsertPackageException and AlreadyHiddenException pass through as they are; any
                // other failure is wrapped in a new InsertPackageException.
                if (ex is InsertPackageException) {
                    throw ex;
                }
                if (ex is AlreadyHiddenException) {
                    throw ex;
                }
                throw new InsertPackageException("the insertion of the package has failed");
            }
        }

        /// <summary>
        /// Matches name and version ignoring case. The id is lowered but plays no part in the
        /// match.
        /// </summary>
        public bool ExistNameVersionPackage(Update update) {
            XmlNode nodeUpdate = null;
            string id = update.Id.ToLower();
            string name = update.Name;
            string version = update.Version;

            XmlElement element = query.DocumentElement;

            foreach (XmlNode node in element.ChildNodes) {
                if ((string.Compare(name, node.Attributes["name"].InnerText, true, CultureInfo.InvariantCulture) == 0) &&
                   (string.Compare(version, node.SelectSingleNode("Version").InnerText, true, CultureInfo.InvariantCulture) == 0)) {
                    nodeUpdate = node;
                    break;
                }
            }

            if (nodeUpdate != null) {
                return true;
            }
            return false;
        }

        public bool IsExistSameNameVersion(string name, string version) {
            XmlNode nodeUpdate = null;


            XmlElement element = query.DocumentElement;
            // Blank name or version gives false. The inputs are trimmed before comparing, but the
            // stored values are not.
            if (name.Trim().Length == 0) {
                return false;
            }
            if (version.Trim().Length == 0) {
                return false;
            }


            foreach (XmlNode node in element.ChildNodes) {
                if ((string.Compare(name.Trim(), node.Attributes["name"].InnerText, true, CultureInfo.InvariantCulture) == 0) &&
                   (string.Compare(version.Trim(), node.SelectSingleNode("Version").InnerText, true, CultureInfo.InvariantCulture) == 0)) {

                    nodeUpdate = node;
                    break;
                }
            }

            if (nodeUpdate != null) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The purpose of this method is verify if exist the package, removing it from the database when found.
        /// </summary>
        /// <param name="update">the update with the name, version and id</param>
        private bool IsExistPackage(Update update) {
            // When a record with the package id is found, it is removed from memory before true is
            // returned.
            XmlNode nodeUpdate = null;
            string id = update.Package.Id;

            XmlElement element = query.DocumentElement;

            foreach (XmlNode node in element.ChildNodes) {
                if ((string.Compare(id, node.Attributes["id"].InnerText, true, CultureInfo.InvariantCulture) == 0)) {
                    nodeUpdate = node;
                    break;
                }
            }

            if (nodeUpdate != null) {
                element.RemoveChild(nodeUpdate);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Console entry point that constructs the repository directly, reads its Active records
        /// and saves.
        /// </summary>
        static void Main(string[] args) {
            LocalRepository lr = new LocalRepository();

            lr.GetPackagesByStatus(UpdateStatus.Active);
            lr.SaveChanges();
            System.Console.WriteLine("ya esta");
        }
        #endregion //private methods

        /// <summary>
        /// get severity in dectiptor 
        /// and update
        /// </summary>        
        private void updateDescriptor() {
            //1.get severity in dectiptor
            XmlDocument repository = new XmlDocument();
            // The same XmlDocument is reused for every descriptor, and each Load replaces its
            // previous contents.
            XmlDocument descriptor = new XmlDocument();
            descriptor.XmlResolver = null;

            repository.Load(settings.LocalRepositoryLocation + @"\database.xml");
            XmlNodeList nodeList = repository.DocumentElement.SelectNodes("Package");
            string severity;
            foreach (XmlNode node in nodeList) {
               // Works from the saved file, not from query. Any record whose Severity is not
               // default, compared ignoring case, is pushed into its descriptor.
               severity =node.SelectSingleNode("Severity").InnerText.ToLower();
                   if (severity !="default")
	               {
                    // The stored LocalPath is relative and starts with a backslash, so it is
                    // appended to the location directly.
                    string descriptorFile = settings.LocalRepositoryLocation + node.SelectSingleNode("LocalPath").InnerText;
                    try {

                        switch (severity.ToLower()) {
                            case "critical":
                                descriptor.Load(descriptorFile);
                                // The descriptor stores severity as a number in the type attribute
                                // of its Severity element: critical is 1, recommended is 2 and
                                // optional is 3. Any other value leaves the descriptor unchanged.
                                descriptor.DocumentElement.SelectSingleNode("Severity").Attributes["type"].InnerText = "1";
                                descriptor.Save(descriptorFile);
                                break;
                            case "recommended":
                                descriptor.Load(descriptorFile);
                                descriptor.DocumentElement.SelectSingleNode("Severity").Attributes["type"].InnerText = "2";
                                descriptor.Save(descriptorFile);
                                break;
                            case "optional":
                                descriptor.Load(descriptorFile);
                                descriptor.DocumentElement.SelectSingleNode("Severity").Attributes["type"].InnerText = "3";
                                descriptor.Save(descriptorFile);
                                break;
                            default:
                                break;
                        }
                        
                    } catch (Exception e) {
                        // A descriptor that cannot be loaded or edited is logged and skipped, and
                        // the remaining records are still processed.
                        logger.Error("update's decriptor  failed to update : " + descriptorFile, e);
                        continue;
                    }
                }
            }
            repository.Load(settings.LocalRepositoryLocation + @"\database.xml");
        }

        /// <summary>
        /// Verify the format of the database.xml has to be upgrade to the New RC2 
        /// </summary> 
        private void CheckDatabaseXml() {

            // Works on a separate copy of the file. A missing version attribute leads to a full
            // rewrite. A version above 301 ends the process, and exactly 300 leads to the lighter
            // rewrite. Any other value, including non-numeric text that parses to 0, leaves the
            // file for validation to judge.
            XmlDocument upDB = new XmlDocument();
            XmlDocument descriptor = null;
            XmlNodeList packageList;
            bool needUpgrade = false;
            bool needDowngrade = false;
            string descriptorPath = string.Empty;
            // For example, D:\Repo\database.xml gives D:\Repo\database.xsd.
            string schemaPathOrigin = path.Replace(".xml", ExtensionSchema);
            upDB.Load(path);
            packageList = upDB.DocumentElement.SelectNodes("Package");

            if (upDB.DocumentElement.Attributes["version"] == null) {
                needUpgrade = true;
            } else {
                string version = upDB.DocumentElement.Attributes["version"].InnerText;
                int schemaVersion = 0;

                int.TryParse(version, out schemaVersion);
                if (schemaVersion > 301) {
                    string title = ResourcesManager.TranslatedStrings.GetString("PRODUCT_NAME_TEXT");
                    string info = ResourcesManager.TranslatedStrings.GetString("MS_NEW_REPOSITORY_TEXT");
                    VelnelixMessageBox.ShowMessage(info, title, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // The process ends here, after the user acknowledges the message, without
                    // returning to the constructor.
                    System.Environment.Exit(0);
                } else if (schemaVersion == 300) {
                    needDowngrade = true;
                }
            }

            if (needUpgrade) {
                bool upgradeFelgFail = false;
                // Backup names carry a timestamp in yyyyMMddHHmm form, as
                // database_<stamp>_bak.xml. If copying fails the error is only logged, and the
                // rewrite is still attempted.
                string databaseBackup = path.Replace(".xml", "_" + DateTime.Now.ToString("yyyyMMddHHmm") + "_bak.xml");
                string schemaPathBackup = schemaPathOrigin.Replace(ExtensionSchema, "_" + DateTime.Now.ToString("yyyyMMddHHmm") + "_bak.xsd");
                try {
                    File.Copy(path, databaseBackup, true);
                    File.Copy(schemaPathOrigin, schemaPathBackup, true);
                    File.SetAttributes(databaseBackup, FileAttributes.Hidden);
                    File.SetAttributes(schemaPathBackup, FileAttributes.Hidden);
                } catch (Exception e) {
                    logger.Error("Failed to backup database.xml!", e);
                }

                try {
                    //Set a new repository Schema info
                    upDB.DocumentElement.SetAttribute("version", "301");

                    //Update Node to new format
                    foreach (XmlNode packageNode in packageList) {
                        // Each record first loses duplicate machine/OS pairs and its oslang
                        // attributes, then gains Severity and DisplayLicense elements if it lacks
                        // them.
                        XmlNode node = packageNode;
                        UpdateNodeToNewFormat(ref upDB, ref node);

                        //Check the Severity element
                        if (node.SelectSingleNode("Severity") == null) {
                            XmlNode severityElement = upDB.CreateNode(XmlNodeType.Element, "Severity", string.Empty);
                            // The descriptor is loaded once per record here and reused by the
                            // license check below.
                            descriptorPath = settings.LocalRepositoryLocation + node.SelectSingleNode("LocalPath").InnerText;
                            descriptor = new XmlDocument();
                            descriptor.XmlResolver = null;
                            descriptor.Load(descriptorPath);
                            if (descriptor.DocumentElement.SelectSingleNode("Severity") != null) {
                                // Maps descriptor type 1, 2 and 3 to Critical, Recommended and
                                // Optional. Any other value leaves the new element empty, while a
                                // descriptor with no Severity element gives Optional.
                                switch (descriptor.DocumentElement.SelectSingleNode("Severity").Attributes["type"].InnerText) {
                                    case "1":
                                        severityElement.InnerText = "Critical";
                                        break;
                                    case "2":
                                        severityElement.InnerText = "Recommended";
                                        break;
                                    case "3":
                                        severityElement.InnerText = "Optional";
                                        break;
                                    default:
                                        break;
                                }
                            } else {
                                severityElement.InnerText = "Optional";
                            }
                            // The element is inserted directly after LocalPath. The DisplayLicense
                            // step below relies on this when it inserts after Severity.
                            node.InsertAfter(severityElement, node.SelectSingleNode("LocalPath"));
                        }

                        //Check the DisplayLicense Element
                        if (node.SelectSingleNode("DisplayLicense") == null) {
                            XmlNode licenseDisplayElement = upDB.CreateNode(XmlNodeType.Element, "DisplayLicense", string.Empty);
                            if (descriptorPath == string.Empty) {
                                descriptorPath = settings.LocalRepositoryLocation + node.SelectSingleNode("LocalPath").InnerText;
                            }
                            if (descriptor == null) {
                                descriptor = new XmlDocument();
                                descriptor.XmlResolver = null;
                                descriptor.Load(descriptorPath);
                            }

                            // The // search makes any Files/License element anywhere in the
                            // descriptor count, and such a match sets Display.
                            if (descriptor.DocumentElement.SelectSingleNode("//Files/License") != null) {
                                licenseDisplayElement.InnerText = "Display";
                            } else {
                                licenseDisplayElement.InnerText = "NotDisplay";
                            }
                            node.InsertAfter(licenseDisplayElement, node.SelectSingleNode("Severity"));
                        }

                        // Cleared so that the next record loads its own descriptor.
                        descriptorPath = string.Empty;
                        descriptor = null;
                    }

                    // The default schema replaces the repository copy before the save. Validation
                    // in the constructor then checks the rewritten file against that new schema.
                    File.Copy(SettingsManager.SettingsManager.InstallDirectory + @"\default\" + NameDatabase.Replace(".xml", ExtensionSchema), SettingsManager.SettingsManager.Instance.LocalRepositoryLocation + @"\" + NameDatabase.Replace(".xml", ExtensionSchema), true);
                    //Save
                    upDB.Save(path);

                } catch (Exception e) {
                    logger.Error("Failed to update database.xml!", e);
                    upgradeFelgFail = true;
                }

                // Restores both backups, shows an error and returns. The constructor then goes on
                // to validate the restored file.
                if (upgradeFelgFail) {
                    try {
                        //Restore
                        if (File.Exists(databaseBackup)) {
                            File.Copy(databaseBackup, path, true);
                            File.SetAttributes(path, FileAttributes.Normal);
                        }
                        if (File.Exists(schemaPathBackup)) {
                            File.Copy(schemaPathBackup, schemaPathOrigin, true);
                            File.SetAttributes(schemaPathOrigin, FileAttributes.Normal);
                        }
                    } catch (Exception e) {
                        logger.Error("Failed to restore database.xml!", e);
                    }
                    VelnelixMessageBox.ShowMessage(ResourcesManager.GetString("MS_REPOSITORY_UPDATE_FAILED_TEXT"), "ZalneRia Update Retriever", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

            } else if (needDowngrade) {

                // Same backup and restore steps as the upgrade, but each record only loses
                // duplicate pairs and oslang attributes. Severity and DisplayLicense are not
                // added.
                bool downgradeFelgFail = false;
                string databaseBackup = path.Replace(".xml", "_" + DateTime.Now.ToString("yyyyMMddHHmm") + "_bak.xml");
                string schemaPathBackup = schemaPathOrigin.Replace(ExtensionSchema, "_" + DateTime.Now.ToString("yyyyMMddHHmm") + "_bak.xsd");
                try {
                    File.Copy(path, databaseBackup, true);
                    File.Copy(schemaPathOrigin, schemaPathBackup, true);
                    File.SetAttributes(databaseBackup, FileAttributes.Hidden);
                    File.SetAttributes(schemaPathBackup, FileAttributes.Hidden);
                } catch (Exception e) {
                    logger.Error("Failed to backup database.xml!", e);
                }

                try {
                    //Set a new repository Schema info
                    upDB.DocumentElement.SetAttribute("version", "301");

                    //Update Node to new format
                    foreach (XmlNode packageNode in packageList) {
                        XmlNode node = packageNode;
                        UpdateNodeToNewFormat(ref upDB, ref node);
                    }

                    File.Copy(SettingsManager.SettingsManager.InstallDirectory + @"\default\" + NameDatabase.Replace(".xml", ExtensionSchema), SettingsManager.SettingsManager.Instance.LocalRepositoryLocation + @"\" + NameDatabase.Replace(".xml", ExtensionSchema), true);
                    //Save
                    upDB.Save(path);

                } catch (Exception e) {
                    logger.Error("Failed to update database.xml!", e);
                    downgradeFelgFail = true;
                }

                if (downgradeFelgFail) {
                    try {
                        //Restore
                        if (File.Exists(databaseBackup)) {
                            File.Copy(databaseBackup, path, true);
                            File.SetAttributes(path, FileAttributes.Normal);
                        }
                        if (File.Exists(schemaPathBackup)) {
                            File.Copy(schemaPathBackup, schemaPathOrigin, true);
                            File.SetAttributes(schemaPathOrigin, FileAttributes.Normal);
                        }
                    } catch (Exception e) {
                        logger.Error("Failed to restore database.xml!", e);
                    }
                    VelnelixMessageBox.ShowMessage(ResourcesManager.GetString("MS_REPOSITORY_UPDATE_FAILED_TEXT"), "ZalneRia Update Retriever", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

            }
        }

        /// <summary>
        /// Keeps the first System element for each mtm-os key and strips its oslang attribute.
        /// Later duplicates are removed after the loop, since removing them while enumerating would
        /// skip nodes. For example, (M1, W10, en) and (M1, W10, fr) become a single M1/W10 entry
        /// with no oslang.
        /// </summary>
        private void UpdateNodeToNewFormat(ref XmlDocument query, ref XmlNode node) {
            ArrayList arSystemList = new ArrayList();
            List<XmlNode> systemToBeRemoved = new List<XmlNode>();
            XmlNode systems = node.SelectSingleNode(SystemCompatibility);
            
            //Update System[mtm,os,oslang] node
            string LocalOS;
            foreach (XmlNode sysNode in systems.ChildNodes) {
                LocalOS = sysNode.Attributes["mtm"].InnerText + "-" + sysNode.Attributes["os"].InnerText;
                if (!arSystemList.Contains(LocalOS)) {
                    arSystemList.Add(LocalOS);
                    sysNode.Attributes.Remove(sysNode.Attributes["oslang"]);
                } else {
                    systemToBeRemoved.Add(sysNode);
                }
            }
            foreach (XmlNode sysToBeRemoved in systemToBeRemoved) {
                systems.RemoveChild(sysToBeRemoved);
            }
        }
    }
}

#pragma warning restore 1587
