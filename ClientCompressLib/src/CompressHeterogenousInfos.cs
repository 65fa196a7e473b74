/*
 * Builds a flat list of file entries to be compressed, each pairing a source file path with an
 * optional path value to store. Single files are added with no stored path, while folders are
 * walked, optionally recursively, and each file's stored path is built according to the chosen
 * PathSaveMode. An optional event sink can veto entering a folder or adding a file. The list can
 * be read either as a snapshot array or as the live list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ClientCompressLib
{
    public class CompressHeterogenousInfos
    {
        public CompressHeterogenousInfos()
        {
        }
        public bool IsPasswordProtected { get; set; }
        public string Password { get; set; }

        private readonly List<CompressHeterogenousInfo> _items = new List<CompressHeterogenousInfo>();
        /// <summary>
        /// Entries added here leave PathSaveValue unset, unlike the ones added by the folder walk.
        /// </summary>
        public void AddFile(string filePath)
        {
            var item = new CompressHeterogenousInfo();
            item.Type = CompressHeterogenousInfo.InfoType.File;
            item.FilePath = filePath;

            _items.Add(item);
        }
        public void AddFolder(string folderPath, IZipEventSink eventSink, DeepMode deep, PathSaveMode pathSaveMode)
        {
            doAddFolder(folderPath, folderPath,  eventSink, deep, pathSaveMode, null);
        }
        public void AddFolder(string folderPath, IZipEventSink eventSink, DeepMode deep, PathSaveMode pathSaveMode, string relativeRootPostfix)
        {
            doAddFolder(folderPath, folderPath, eventSink, deep, pathSaveMode, relativeRootPostfix);
        }
        /// <summary>
        /// baseFolderPath stays fixed through the recursion, so relative paths are always taken
        /// from the folder first passed to AddFolder, while currentFolderPath changes at each
        /// level. A false return from OnBeforeEnterFolder skips that folder's files and all of its
        /// subfolders.
        /// </summary>
        private void doAddFolder(string baseFolderPath, string currentFolderPath, IZipEventSink eventSink, DeepMode deep, PathSaveMode pathSaveMode, string relativeRootPostfix)
        {
            if (eventSink != null && !eventSink.OnBeforeEnterFolder(this, currentFolderPath))
                return;

            foreach (var filePath in Directory.GetFiles(currentFolderPath))
            {
                if (eventSink != null && !eventSink.OnBeforeAddFile(this, filePath))
                    continue;

                string pathSaveValue;
                
                switch (pathSaveMode)
                {
                    case PathSaveMode.Absolute:
                        {
                            pathSaveValue = PathHelper.SplitPath(filePath).DirectoryAndNameWithExtension;
                            break;
                        }
                    case PathSaveMode.Relative:
                        {
                            pathSaveValue = PathHelper.GetRelativePath(baseFolderPath, filePath);
                            // The postfix is prepended as a leading path part only when it is
                            // non-empty, so null and "" behave the same.
                            if (!string.IsNullOrEmpty(relativeRootPostfix))
                            {
                                pathSaveValue = PathHelper.Combine(relativeRootPostfix, pathSaveValue);
                            }
                            break;
                        }
                    case PathSaveMode.None:
                        {
                            pathSaveValue = Path.GetFileName(filePath);
                            break;
                        }
                    // Any other mode value falls back to the bare file name, the same as None.
                    default:
                        {
                            pathSaveValue = Path.GetFileName(filePath);
                            break;
                        }
                }

                var item = new CompressHeterogenousInfo();
                item.Type = CompressHeterogenousInfo.InfoType.File;
                item.FilePath = filePath;
                item.PathSaveValue = pathSaveValue;

                _items.Add(item);
            }

            // A folder's own files are added before its subfolders are visited, so entries come
            // out depth-first with each folder's files ahead of its subfolders' files.
            if(deep == DeepMode.Recursive)
            {
                foreach(var subFolderPath in Directory.GetDirectories(currentFolderPath))
                {
                    doAddFolder(baseFolderPath, subFolderPath, eventSink, deep, pathSaveMode, relativeRootPostfix);
                }
            }
        }
		/// <summary>
		/// Returns a new array, so items added later do not show up in an array already returned.
		/// </summary>
		public CompressHeterogenousInfo[] GetItems()
		{
			return _items.ToArray();
		}
        /// <summary>
        /// Returns the live list, so callers who change it also change this instance's items.
        /// </summary>
        public List<CompressHeterogenousInfo> InternalItems
        {
            get
            {
                return _items;
            }
        }
    }
}
