/*
 * Manages the files behind binder-document attachments. Each attachment gets its own folder, built
 * as binder directory, documents folder, document path, attachments folder and attachment ID. The
 * file is copied or created in that folder, and usually only a GUID-based file name is stored on
 * the attachment; GetAbsoluteAttachmentPath later turns that name back into a full path. Clipboard
 * paste and drag-and-drop both place each path in CurrentAttachmentModel and then call
 * SaveAttachmentCommandExecute and AddAttachmentCommandExecute for it. Every path built here
 * depends on CurrentDocumentItemModel and its Binder being set.
 */
#region

using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Constants;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.Common.OperationHelper.Types;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.UserInterface.Common;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Models.Attachment;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Xps.Packaging;
using Path = System.IO.Path;
using Caldaria.WorkOrganizer.CommonLayout;
using System.Dynamic;

#endregion

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelBinder
{
	internal partial class BindersMyBindersVM : BaseMvvmViewModel
		, IBindersMyBindersVM
	{
		#region Attachment utils Methods

		/// <summary>
		/// Puts the attachment's content into its folder and fixes its Path and FileType on both
		/// the attachment and CurrentAttachmentModel. An empty Path with type CalendarNotes,
		/// TxtFile or OpinionPoll creates a new empty XML file, and an empty Path with type
		/// FolderCommander creates a directory. A rooted Path is copied in and then classified. Any
		/// other Path, such as a name already stored, is left as it is. Nothing happens if the
		/// binder directory cannot be found.
		/// </summary>
		private void CopyAttachmentToFolderAndWriteRelativePathToDatabase(Attachment attachment)
		{
			try
			{
				var pathToMainBinder = _applicationAgent.PathToBindersMainDirectoryName();
				// The folder lies under the current document, so CurrentDocumentItemModel must
				// point to the document that owns the attachment. For attachment ID 42 the folder
				// ends in documents folder, document path, attachments folder, then "42".
				var documentpath = GetPathToDocument(CurrentDocumentItemModel, CurrentDocumentItemModel.Children);
				var path = GetPathToBinderDirectory(pathToMainBinder, CurrentDocumentItemModel.Binder.ID);
				if (path != null)
				{
					var subfolderPath = Path.Combine(path
											, Constants.BINDER_FOLDER_DOCUMENTS, documentpath, Constants.BINDER_FOLDER_ATTACHMENTS, attachment.ID.ToString());

					// Emptying the folder first leaves exactly one file in it. The empty
					// CalendarNotes object is written as "<guid>.xml", its attributes are set to
					// Normal, and only that file name is stored, so GetAbsoluteAttachmentPath can
					// rebuild the full path from the folder.
					if (string.IsNullOrEmpty(attachment.Path) && attachment.FileType == FileType.CalendarNotes)
					{
						var extension = ".xml";
						var guid = Guid.NewGuid().ToString();
						string targetDestination = Path.GetFullPath(Path.Combine(subfolderPath, guid + extension));
						var emptyContent = new CalendarNotes();
						CommonHelper.DeleteContentOfDirectory(new DirectoryInfo(subfolderPath));
						StringOperationHelper.SerializeUseStreaming(emptyContent, targetDestination,true);
						File.SetAttributes(targetDestination, FileAttributes.Normal);
						attachment.Path = guid + extension;
						CurrentAttachmentModel.FileType = FileType.CalendarNotes;
						attachment.FileType = FileType.CalendarNotes;
					}
					else if (string.IsNullOrEmpty(attachment.Path) && attachment.FileType == FileType.TxtFile)
					{
						var extension = ".xml";
						var guid = Guid.NewGuid().ToString();
						string targetDestination = Path.GetFullPath(Path.Combine(subfolderPath, guid + extension));
						// Same steps as the CalendarNotes branch, with an empty TxtFileNotes
						// object as the file content.
						var emptyContent = new TxtFileNotes();
						CommonHelper.DeleteContentOfDirectory(new DirectoryInfo(subfolderPath));
						StringOperationHelper.SerializeUseStreaming(emptyContent, targetDestination,true);
						File.SetAttributes(targetDestination, FileAttributes.Normal);
						attachment.Path = guid + extension;
						CurrentAttachmentModel.FileType = FileType.TxtFile;
						attachment.FileType = FileType.TxtFile;
					}
					else if (string.IsNullOrEmpty(attachment.Path) && attachment.FileType == FileType.OpinionPoll)
					{
						var extension = ".xml";
						var guid = Guid.NewGuid().ToString();
						string targetDestination = Path.GetFullPath(Path.Combine(subfolderPath, guid + extension));

						// Same steps again, with an empty OpinionPollSetting object as the file
						// content.
						var emptyContent = new OpinionPollSetting();
						CommonHelper.DeleteContentOfDirectory(new DirectoryInfo(subfolderPath));
						StringOperationHelper.SerializeUseStreaming(emptyContent, targetDestination,true);
						File.SetAttributes(targetDestination, FileAttributes.Normal);
						attachment.Path = guid + extension;
						CurrentAttachmentModel.FileType = FileType.OpinionPoll;
						attachment.FileType = FileType.OpinionPoll;
					}
					else if (string.IsNullOrEmpty(attachment.Path) && attachment.FileType == FileType.FolderCommander)
					{
						// A FolderCommander attachment gets a subdirectory named by a new GUID.
						// Unlike the XML branches, the folder is not emptied first, and the full
						// absolute path is stored, which GetAbsoluteAttachmentPath returns
						// unchanged.
						var guid = Guid.NewGuid().ToString();
						string targetDestination = Path.GetFullPath(Path.Combine(subfolderPath, "" +guid +""));
						try
						{
							// Determine whether the directory exists.
							if (!Directory.Exists(targetDestination))
							{
								DirectoryInfo di = Directory.CreateDirectory(targetDestination);
							}
						}
						catch (IOException ex)
						{
							// The IOException is logged here and thrown again, so the outer catch
							// logs it a second time and the method returns without setting Path or
							// FileType.
							_log.Error("ee:"+ ex.Message, true);
							throw;
						}
						attachment.Path = "" + targetDestination + "";
						CurrentAttachmentModel.FileType = FileType.FolderCommander;
						attachment.FileType = FileType.FolderCommander;
					}

					else if (Path.IsPathRooted(attachment.Path))
						{
						// These stay empty for FileExplorer, Executable and FolderCommander, so the
						// XPS name built further down is only meaningful after a copy has been made.
						var guid = "";
						string targetDestination="";
						// The source file's own extension drives the classification chain below
						// unless a marker replaces it.
						var extension = Path.GetExtension(attachment.Path);
						// FileExplorer, Executable and FolderCommander keep their original
						// absolute path and are not copied. Any other type is copied in as
						// "<guid><extension>", overwriting a file of that name. For example
						// "C:\a\report.docx" becomes "<guid>.docx" in the attachment folder.
						if (attachment.FileType != FileType.FileExplorer && attachment.FileType != FileType.Executable && attachment.FileType != FileType.FolderCommander)
						{
							//Copy File
						    guid = Guid.NewGuid().ToString();
						    targetDestination = Path.GetFullPath(Path.Combine(subfolderPath, guid + extension));
							var sourceDestination = attachment.Path;
							CommonHelper.DeleteContentOfDirectory(new DirectoryInfo(subfolderPath));
							File.Copy(sourceDestination, targetDestination, true);
							File.SetAttributes(targetDestination, FileAttributes.Normal);
							// From here on Path is the relative file name. sourceDestination keeps
							// the original location for the HTML step.
							attachment.Path = guid + extension;
							//Copy Html Images and all files in directory of the Html
							if (attachment.FileType == FileType.HTML)
							{
								// targetDirectory is the attachment folder itself. The source
								// folder's contents are copied only when both directories exist.
								var sourceDirectory = Path.GetDirectoryName(sourceDestination);
								var targetDirectory = Path.GetDirectoryName(targetDestination);
								if (Directory.Exists(sourceDirectory) && Directory.Exists(targetDirectory))
								{
									CommonHelper.Copy(sourceDirectory, targetDirectory);
								}
							}
						}

						// These types replace the real extension with a marker text, so FileIs
						// below is checked against the marker and not the file's own extension.
						if (attachment.FileType == FileType.FileExplorer)
						{
						    extension = ".FileExplorer";
						}
						if (attachment.FileType == FileType.CalendarNotes)
						{
                            extension = ".CalendarNotes";
                   	    }
						if (attachment.FileType == FileType.TxtFile)
						{
                            extension = ".TxtFile";
						}
						if (attachment.FileType == FileType.FolderCommander)
						{
                            extension = ".FolderCommander";
						}

						// For Office files, an XPS copy is written beside the copied file under
						// the same GUID, for example "<guid>.docx" and "<guid>" plus
						// Constants.XPS_DOCUMENT_EXTENSION. If the first converter fails, the
						// second is tried. If both fail, only a warning is logged, so the
						// attachment is still saved, but without an XPS copy.
						if (Helper.FileIs(extension, FileType.Word))
						{
							try
							{
								var destinationXps = Path.GetFullPath(Path.Combine(subfolderPath,
									guid + Constants.XPS_DOCUMENT_EXTENSION));
								// Waits 333 ms after the copy before converting.
								Thread.Sleep(333);
								try
								{
									Helper.ConvertWordToXps(targetDestination, destinationXps);
								}
								catch (Exception)
								{
									try
									{
										Helper.ConvertWordDocumentToXPSDocument(targetDestination, destinationXps);
									}
									catch
									{
										throw;
									}
								}
							}
							catch (Exception e)
							{
								_log.Warning("2704221916jjjWordCouldNotBeConvertedToXps" + e.Message, true);
							}

							// The type is set whether or not the XPS conversion worked.
							CurrentAttachmentModel.FileType =FileType.Word;
							attachment.FileType =FileType.Word;
						}
						else if (Helper.FileIs(extension, FileType.Excel))
						{
							try
							{
								var destinationXps = Path.GetFullPath(Path.Combine(subfolderPath,
									guid + Constants.XPS_DOCUMENT_EXTENSION));
								Thread.Sleep(333);
								try
								{
									var execute = Helper.ConvertEXCELToXpsFile(targetDestination, destinationXps);
								}
								catch (Exception)
								{
									try
									{
										Helper.ConvertXLSXExcelDocumentToXPSDocument(targetDestination, destinationXps);
									}
									catch
									{
										throw;
									}
								}
							}
							catch (Exception e)
							{
								_log.Warning("2505222001ExcelCouldNotBeConvertedToXps" + e.Message, true);
							}

							CurrentAttachmentModel.FileType =FileType.Excel;
							attachment.FileType =FileType.Excel;
						}
						else if (Helper.FileIs(extension, FileType.XPS))
						{
							try
							{

							}
							catch (Exception e)
							{
								_log.Warning("2605220804XPS" + e.Message, true);
							}

							// From here on each branch only records the matched type on the
							// attachment and on CurrentAttachmentModel. The first FileIs match
							// wins, so changing the order of the chain can change the stored type.
							CurrentAttachmentModel.FileType = FileType.XPS;
							attachment.FileType = FileType.XPS;
						}
						else if (Helper.FileIs(extension, FileType.PowerPoint))
						{
							try
							{
								var destinationXps = Path.GetFullPath(Path.Combine(subfolderPath,
									guid + Constants.XPS_DOCUMENT_EXTENSION));
								Thread.Sleep(333);
								try
								{
									var execute = Helper.ConvertPowerPointToXpsFile(targetDestination, destinationXps);
								}
								catch (Exception)
								{
									try
									{
										Helper.ConvertPowerPointToXps(targetDestination, destinationXps);
									}
									catch
									{
										throw;
									}
								}
							}
							catch (Exception e)
							{
								_log.Warning("2605220959PowerPointCouldNotBeConvertedToXps" + e.Message, true);
							}

							CurrentAttachmentModel.FileType = FileType.PowerPoint;
							attachment.FileType = FileType.PowerPoint;
						}

						//pdf
						else if (Helper.FileIs(extension, FileType.PDF))
						{
							try
							{

							}
							catch (Exception e)
							{
								_log.Warning("2605221150PDF" + e.Message, true);
							}

							CurrentAttachmentModel.FileType = FileType.PDF;
							attachment.FileType = FileType.PDF;
						}


						else if (Helper.FileIs(extension, FileType.WWW, attachment.WwwAddress))
						{
							try
							{

							}
							catch (Exception e)
							{
								_log.Warning("2705221300WWW" + e.Message, true);
							}

							// For WWW and OnlyPathToFileWithoutCopy, FileIs also gets WwwAddress,
							// so the match can depend on the address and not only on the
							// extension.
							CurrentAttachmentModel.FileType = FileType.WWW;
							attachment.FileType = FileType.WWW;
						}
						else if (Helper.FileIs(extension, FileType.OnlyPathToFileWithoutCopy, attachment.WwwAddress))
						{
							try
							{

							}
							catch (Exception e)
							{
								_log.Warning("2705221300qOnlyPathToFileWithoutCopy" + e.Message, true);
							}

							CurrentAttachmentModel.FileType = FileType.OnlyPathToFileWithoutCopy;
							attachment.FileType = FileType.OnlyPathToFileWithoutCopy;
						}
						else if (Helper.FileIs(extension, FileType.FileExplorer))
						{
							try
							{

							}
							catch (Exception e)
							{
								_log.Warning("2705221830FileExplorer" + e.Message, true);
							}

							CurrentAttachmentModel.FileType = FileType.FileExplorer;
							attachment.FileType = FileType.FileExplorer;
						}
						else if (Helper.FileIs(extension, FileType.Executable))
						{
							try
							{

							}
							catch (Exception e)
							{
								_log.Warning("2705222141ExecutableFile" + e.Message, true);
							}

							CurrentAttachmentModel.FileType = FileType.Executable;
							attachment.FileType = FileType.Executable;
						}
						else if (Helper.FileIs(extension, FileType.Photo))
						{
							try
							{

							}
							catch (Exception e)
							{
								_log.Warning("2805220846Foto" + e.Message, true);
							}

							CurrentAttachmentModel.FileType = FileType.Photo;
							attachment.FileType = FileType.Photo;
						}
						else if (Helper.FileIs(extension, FileType.HTML))
						{
							try
							{

							}
							catch (Exception e)
							{
								_log.Warning("201020221537Html" + e.Message, true);
							}

							CurrentAttachmentModel.FileType = FileType.HTML;
							attachment.FileType = FileType.HTML;
						}
						else if (Helper.FileIs(extension, FileType.Music))
						{
							try
							{

							}
							catch (Exception e)
							{
								_log.Warning("2805221935Music" + e.Message, true);
							}

							CurrentAttachmentModel.FileType = FileType.Music;
							attachment.FileType = FileType.Music;
						}
						else if (Helper.FileIs(extension, FileType.Video))
						{
							try
							{

							}
							catch (Exception e)
							{
								_log.Warning("2805221941Video" + e.Message, true);
							}

							CurrentAttachmentModel.FileType = FileType.Video;
							attachment.FileType = FileType.Video;
						}
						else if (Helper.FileIs(extension, FileType.CalendarNotes))
						{
							try
							{

							}
							catch (Exception e)
							{
								_log.Warning("2905221131CalendarNotes" + e.Message, true);
							}

							// With a rooted Path, this branch is reached through the
							// ".CalendarNotes" marker set above, just as TxtFile and
							// FolderCommander are reached through their markers.
							CurrentAttachmentModel.FileType = FileType.CalendarNotes;
							attachment.FileType = FileType.CalendarNotes;
						}
						else if (Helper.FileIs(extension, FileType.TxtFile))
						{
							try
							{

							}
							catch (Exception e)
							{
								_log.Warning("29052278781131CalendarNotes" + e.Message, true);
							}

							CurrentAttachmentModel.FileType = FileType.TxtFile;
							attachment.FileType = FileType.TxtFile;
						}
						else if (Helper.FileIs(extension, FileType.FolderCommander))
						{
							try
							{

							}
							catch (Exception e)
							{
								_log.Warning("0306220852FolderCommander" + e.Message, true);
							}

							CurrentAttachmentModel.FileType = FileType.FolderCommander;
							attachment.FileType = FileType.FolderCommander;
						}
					}

				}
			}
			
			catch (IOException ex)
			{
				// An IOException from deleting, copying or creating a directory is logged and not
				// thrown again. The caller gets no signal, and attachment.Path stays as it was
				// when the failure happened. Other exception types still reach the caller.
				_log.Error("qyv::" + ex.Message, true);

			}
		}

		/// <summary>
		/// Pastes clipboard content as attachments. An image is handled first and a file drop list
		/// second, and both run if the clipboard holds both.
		/// </summary>
		private void ControlPasteFileExplorerPathCommandCommandExecute()
		{

            string recentPath = null;

            UserSettings userSettings = this.CurrentLoggedUser.GetUserSettings();

            recentPath = userSettings.ProjectCachePath;
            if (String.IsNullOrEmpty(recentPath))
            {
                recentPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal).ToString();


            }



            BitmapSource img = null;



            // The image is saved as "<guid>.png" in DownloadPath. The attachment is named by that
            // GUID, and the file then goes through the same save-then-add pair used for files.
            if (System.Windows.Clipboard.ContainsImage())
            {
                img = System.Windows.Clipboard.GetImage();
                var fileNameImage = Guid.NewGuid().ToString() + ".png";
                var targetPath = Path.Combine(DownloadPath, fileNameImage);


                // Save directly without showing the dialog
                SaveClipboardImageToFile(img, targetPath);
                CurrentAttachmentModel.Path = targetPath;
                var attachmentName = Path.GetFileNameWithoutExtension(targetPath);
                CurrentAttachmentModel.Name = attachmentName;
                SaveAttachmentCommandExecute(null);
                AddAttachmentCommandExecute(null);
            }

            StringCollection droppedFilePaths = null;

            if (System.Windows.Clipboard.ContainsFileDropList())
            {
                droppedFilePaths = System.Windows.Clipboard.GetFileDropList();

                // Each path becomes one attachment named by its file name without extension. For
                // example "C:\docs\plan.pdf" gives the name "plan".
                foreach (var item in droppedFilePaths)
                {
                    var ext = Path.GetExtension(item);
                    var Name = Path.GetFileName(item);
                    CurrentAttachmentModel.Path = item;
                    var attachmentName = Path.GetFileNameWithoutExtension(item);
                    CurrentAttachmentModel.Name = attachmentName;
                    SaveAttachmentCommandExecute(null);
                    AddAttachmentCommandExecute(null);
                }
            }



            // The override cursor is cleared whether or not anything was pasted.
            Mouse.OverrideCursor = null;
        }
		/// <summary>
		/// Encodes the bitmap as a single PNG frame. FileMode.Create overwrites any file already at
		/// filePath.
		/// </summary>
		public static void SaveClipboardImageToFile(BitmapSource image, string filePath)
		{
			using (var fileStream = new FileStream(filePath, FileMode.Create))
			{
				BitmapEncoder encoder = new PngBitmapEncoder();
				encoder.Frames.Add(BitmapFrame.Create(image));
				encoder.Save(fileStream);
			}
		}
		/// <summary>
		/// Only file drops get the Copy effect and are marked handled. Any other data is left to
		/// default handling.
		/// </summary>
		public void TextBox_DragEnter(object sender, System.Windows.DragEventArgs e)
		{
			if (e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop, false)) {
				e.Effects = System.Windows.DragDropEffects.Copy;
				e.Handled = true;
			}
		}

		/// <summary>
		/// Only drops onto a ListView are processed. A new attachment is started, then each dropped
		/// path is saved and added one at a time through CurrentAttachmentModel.
		/// </summary>
		public void TextBox_Drop(object sender, System.Windows.DragEventArgs e)
		{
			if (sender is ListView)  // abort if not right UI element
			{

				((sender as ListView)).Focus();
				// If the drop holds no file list, the method returns before any attachment is
				// started, and the cursor reset at the end is skipped.
				var droppedFilePaths = (string[])e.Data.GetData(System.Windows.DataFormats.FileDrop);
				if (droppedFilePaths == null) return;
				// A new attachment is started before the loop. After that, each path is saved into
				// the current model and followed by a fresh Add for the next path.
				AddAttachmentCommandExecute(null);
				foreach (var droppedFilePath in droppedFilePaths)
				{
					CurrentAttachmentModel.Path = droppedFilePath;
					var attachmentName = Path.GetFileNameWithoutExtension(droppedFilePath);
					CurrentAttachmentModel.Name = attachmentName;
					SaveAttachmentCommandExecute(null);
					AddAttachmentCommandExecute(null);
				}

			}
			Mouse.OverrideCursor = null;
		}

		private string GetAbsoluteAttachmentPath(Attachment attachment)
		{
			string path = String.Empty;
			if (attachment != null && !Path.IsPathRooted(attachment.Path) && !string.IsNullOrEmpty(attachment.Path))
			{
				if (attachment.FileType != FileType.WWW && attachment.FileType != FileType.OnlyPathToFileWithoutCopy && attachment.FileType != FileType.FileExplorer)
				{
					var pathToMainBinder = _applicationAgent.PathToBindersMainDirectoryName();
					var documentpath = GetPathToDocument(CurrentDocumentItemModel, CurrentDocumentItemModel.Children);
					var innerPath = GetPathToBinderDirectory(pathToMainBinder, CurrentDocumentItemModel.Binder.ID);
					if (innerPath != null)
					{
						var subfolderPath = Path.Combine(innerPath
												, Constants.BINDER_FOLDER_DOCUMENTS, documentpath,
												Constants.BINDER_FOLDER_ATTACHMENTS, attachment.ID.ToString());
						path = Path.GetFullPath(Path.Combine(subfolderPath, attachment.Path));
						// Trailing or leading whitespace is removed before the existence check.
						path = path.Trim();
						if (!string.IsNullOrEmpty(path))
						{
							if (!File.Exists(path))
							{
								_log.Error(string.Format("2804221957 The attachment(path to attachment id: {0} name: {1}) Document id:{2} Name: {3} Index: {4}  {5} does not exist", attachment.ID, attachment.Name, CurrentDocumentItemModel.ID, CurrentDocumentItemModel.Name, CurrentDocumentItemModel.Index, path), true);
								path = string.Empty;
							}
						}
					}
				}
			}

			if (attachment.FileType == FileType.WWW)
			{
				path = attachment.WwwAddress;
			}

			// An OnlyPathToFileWithoutCopy attachment keeps its target in WwwAddress, and the
			// marker text ":quotemarker:" is removed from it. The other three types return the
			// stored Path unchanged.
			if (attachment.FileType == FileType.OnlyPathToFileWithoutCopy)
			{
				path = attachment.WwwAddress.Replace(":quotemarker:", "");
			}
			else if (attachment.FileType == FileType.FileExplorer)
			{
				path = attachment.Path;
			}
			else if (attachment.FileType == FileType.Executable)
			{
				path = attachment.Path;
			}
			else if (attachment.FileType == FileType.FolderCommander)
			{
				path = attachment.Path;
			}
			return path;
		}

		/// <summary>
		/// Clears the contents of one attachment's folder. The path is built with the same formula
		/// as the copy step, so CurrentDocumentItemModel must be the owning document.
		/// </summary>
		private void DeleteAttachmentInBinderDocumentFolderStructure(long attachmentID)
		{
			var pathToMainBinder = _applicationAgent.PathToBindersMainDirectoryName();
			var documentpath = GetPathToDocument(CurrentDocumentItemModel, CurrentDocumentItemModel.Children);
			var path = GetPathToBinderDirectory(pathToMainBinder, CurrentDocumentItemModel.Binder.ID);
			if (path != null)
			{
				var subfolderPath = Path.Combine(path
												, Constants.BINDER_FOLDER_DOCUMENTS, documentpath,
												Constants.BINDER_FOLDER_ATTACHMENTS, attachmentID.ToString());
				CommonHelper.DeleteContentOfDirectory(new DirectoryInfo(subfolderPath));
			}
		}

		/// <summary>
		/// Creates the attachment folder for an ID with CreateDocumentsDirectory. The path formula
		/// matches CopyAttachmentToFolderAndWriteRelativePathToDatabase, so the copy step later
		/// finds this folder when the current document is unchanged.
		/// </summary>
		private void SaveAttachmentInBinderFolderStructure(long attachmentID)
		{
			var pathToMainBinder = _applicationAgent.PathToBindersMainDirectoryName();
			var documentpath = GetPathToDocument(CurrentDocumentItemModel, CurrentDocumentItemModel.Children);
			var path = GetPathToBinderDirectory(pathToMainBinder, CurrentDocumentItemModel.Binder.ID);
			if (path != null)
			{
				var subfolderPath = Path.Combine(path
												, Constants.BINDER_FOLDER_DOCUMENTS, documentpath,
												Constants.BINDER_FOLDER_ATTACHMENTS, attachmentID.ToString());
				CreateDocumentsDirectory(subfolderPath);
			}
		}

		/// <summary>
		/// Keeps at most one attachment marked as main when newAttachment is main. If newAttachment
		/// is not main, nothing changes. Otherwise every other attachment in the list with the flag
		/// set is cleared, and then the models are reloaded.
		/// </summary>
		private void ResetMainDocumentsOnlyOneDocumentIsMain(ObservableCollection<Attachment> attachments, Attachment newAttachment)
		{
			if (!newAttachment.IsMainDocument)
				return;

			foreach (Attachment att in attachments)
			{
				// The comparison is by ID, so newAttachment is skipped even when the list holds it
				// or a copy of it.
				if (att.ID == newAttachment.ID)
					continue;

				if (att.IsMainDocument)
				{
					att.IsMainDocument = false;

					// Each cleared attachment is written to the database with its own update call.
					_manageDatabase.UpdateAttachmentAsync(att);
				}
			}

			//in this case we simply initialize it
			//further elements in cache (amending elements)
			//should not be removed

			InitializeAttachmentModels();
		}
		/// <summary>
		/// Casts every dictionary value to Verssion and ignores the keys. A value of any other type
		/// throws InvalidCastException, and an empty dictionary gives an empty collection.
		/// </summary>
		private ICollection<Verssion> GetAttachmentVersions(Dictionary<string, object> selectedAttachmentVersions)
		{
			var verssions = new Collection<Verssion>();

			foreach (var verssion in selectedAttachmentVersions.Values)
			{
				verssions.Add((Verssion)verssion);
			}

			return verssions;
		}

		/// <summary>
		/// Builds a model from two sources. Name, FileType, UpdatedDate and the visibility, main
		/// and enabled flags come from currentAttachmentModel. CurrentDocument, Versions, Path and
		/// WwwAddress come from attachment. Both CreatedBy and UpdateddBy are the logged user, and
		/// CreatedDate is now. Versions is placed in a new ObservableCollection, so adding to it
		/// does not change attachment.Versions.
		/// </summary>
		private AttachmentModel GetNewAttachmentModel(long attachmentID, AttachmentModel currentAttachmentModel, Attachment attachment)
		{
			var attachmentModel = new AttachmentModel()
			{
				ID = attachmentID,
				Name = currentAttachmentModel.Name,
				CurrentDocument = attachment.CurrentDocument,
				FileType = currentAttachmentModel.FileType,
				UpdateddBy = CurrentLoggedUser,
				UpdatedDate = currentAttachmentModel.UpdatedDate,
				CreatedBy = CurrentLoggedUser,
				CreatedDate = DateTime.Now,
				Versions = new ObservableCollection<Verssion>(attachment.Versions),
				IsVisibleForPublicMembers = currentAttachmentModel.IsVisibleForPublicMembers,
				IsMainDocument = currentAttachmentModel.IsMainDocument,
				IsEnabled = currentAttachmentModel.IsEnabled,
				Path = attachment.Path,
				WwwAddress = attachment.WwwAddress,

			};
			return attachmentModel;
		}
		#endregion
	}
}
