using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Common.Util;
using Eto.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;

namespace X2CharacterCreator
{
	/// <summary>
	/// Allows quick access to the names of all folders in a given directory.
	///
	/// Plus the ability to count the number of assets the folder contains.
	/// </summary>
	public static class ImageFolderManager
	{

		/// <summary>
		/// Chosen once from Constants.USE_EMBEDDED_RESOURCES. Later changes to the flag do not
		/// switch it.
		/// </summary>
		private static readonly AImageFolderManager _worker;

		static ImageFolderManager()
		{
			if (Constants.USE_EMBEDDED_RESOURCES)
			{
				_worker = new EmbeddedImageFolderManager();
			}
			else
			{
				_worker = new FileImageFolderManager();
			}
		}

		public static void UpdateCachedData(string rootFolderPath)
		{
			_worker.UpdateCachedData(rootFolderPath);
		}

		/// <summary>
		/// The whole result, root included, is lowercased. Example: BuildPath(ImageLayer.Hair) in
		/// embedded mode gives x2charactercreator\portraits\hair, and the embedded worker restores
		/// the namespace's casing before lookup.
		/// </summary>
		public static string BuildPath(params Enum[] folders)
		{
			return Path.Combine(Constants.GetPortraitRootDir(),
				Path.Combine(folders.Select(e => e.ToString()).ToArray())).ToLower();
		}
		public static string BuildPath(params string[] folders)
		{
			return Path.Combine(Constants.GetPortraitRootDir(),
				Path.Combine(folders.Select(e => e.ToLower()).ToArray())).ToLower();
        }

        public static Image TryGetImage(String path)
        {
            return _worker.TryGetImage(path);
        }

		public static int GetFolderContentCount(String path)
		{
			return _worker.GetFolderContentCount(path);
		}
	}

	public abstract class AImageFolderManager
	{

        public abstract void UpdateCachedData(String rootFolderPath);
        public abstract Image TryGetImage(String path);
		public abstract int GetFolderContentCount(String path);
    }

    public class FileImageFolderManager : AImageFolderManager {
		private static readonly Dictionary<string, Image> _imageTable = new Dictionary<string, Image>();
		private static readonly Dictionary<string, int> _folderContentsCount = new Dictionary<string, int>();

        /// <summary>
        /// Find all folders in the given root direcotry, then store the amount of images each folder contains.
        /// 
        /// This should be called once during the application start-up phase and once during the asset reloading phase.
        /// 
        /// </summary>
        /// <param name="rootFolderPath">Root folder path.</param>
        public override void UpdateCachedData(string rootFolderPath)
		{
			_folderContentsCount.Clear();
			// A missing root leaves the cache empty, and counts are then read from disk on each
			// call.
			if (!Directory.Exists(rootFolderPath))
			{
				return;
			}

			// AllDirectories lists every nested folder but not the root itself. Each one gets the
			// count of images directly inside it.
			string[] folders = Directory.GetDirectories(rootFolderPath, "*", SearchOption.AllDirectories);
			foreach (String folder in folders)
			{
				string[] assetsInFolder = Directory.GetFiles(folder, "*" + Constants.IMAGE_EXTENSION,
					SearchOption.TopDirectoryOnly);
				_folderContentsCount.Add(folder, assetsInFolder.Length);
			}
		}
        
        /// <summary>
        /// Tries to get the image located at the given file path.
        /// </summary>
        /// <returns>If the image exists. returns it otherwise returns null.</returns>
        /// <param name="path">Path.</param>
        public override Image TryGetImage(String path)
		{
			if (_imageTable.ContainsKey(path))
			{
				return _imageTable[path];
			}

			if (!File.Exists(path))
			{
				return null;
			}

			return new Bitmap(path);
		}

		/// <summary>
		/// Gets the folder content count.
		/// </summary>
		/// <returns>Returns the number of images the folder contains</returns>
		/// <param name="path">Path.</param>
		public override int GetFolderContentCount(String path)
		{
			if (_folderContentsCount.ContainsKey(path))
			{
				return _folderContentsCount[path];
			}

			// Paths that are not cached are counted from disk each time and not stored. A missing
			// folder counts as 0.
			if (!Directory.Exists(path))
			{
				return 0;
			}

			return Directory.GetFiles(path, "*" + Constants.IMAGE_EXTENSION).Length;
		}
    }

	public class EmbeddedImageFolderManager : AImageFolderManager
	{
		private static readonly Dictionary<string, Image> _imageTable = new Dictionary<string, Image>();
		private static readonly Dictionary<string, int> _folderContentsCount = new Dictionary<string, int>();
		private Assembly _asm;

		private Assembly Asm =>
			(_asm ?? (_asm = Assembly.GetExecutingAssembly()));

		/// <summary>
		/// rootFolderPath is not used; every embedded .png resource is counted under its folder.
		/// Example: X2CharacterCreator.portraits.hair.1.png splits into five parts, and the first
		/// three give the key X2CharacterCreator\portraits\hair.
		/// </summary>
		public override void UpdateCachedData(string rootFolderPath)
		{
			_folderContentsCount.Clear();
			String[] resources = Asm.GetManifestResourceNames();
			var images = resources.Where(r => r.EndsWith(Constants.IMAGE_EXTENSION)).ToList();
			foreach (var image in images)
			{
				var parts = image.Split('.').ToList();
				var index = parts.Count - 1;
				var nameIndex = index - 1;

				var fullPath = string.Empty;
				for (var i = 0; i < nameIndex; i++)
				{
					fullPath = Path.Combine(fullPath, parts[i]);
				}

				// Keys keep the namespace in its own casing, matching the key
				// GetFolderContentCount builds from lowercased BuildPath output.
				fullPath = fullPath.Replace(Constants.NAMESPACE.ToLower(), Constants.NAMESPACE);

				if (_folderContentsCount.ContainsKey(fullPath))
				{
					_folderContentsCount[fullPath]++;
				}
				else
				{
					_folderContentsCount[fullPath] = 1;
				}
			}
		}

		public override Image TryGetImage(string path)
		{
			if (!_imageTable.ContainsKey(path))
			{
				// Manifest resource names are case-sensitive and dot-separated, so backslashes and
				// the separator Path.Combine uses become dots and the namespace regains its casing.
				// For example, x2charactercreator\portraits\hair\1.png becomes
				// X2CharacterCreator.portraits.hair.1.png.
				var asName = path.Replace("\\", ".").Replace(Path.DirectorySeparatorChar, '.').Replace(Constants.NAMESPACE.ToLower(), Constants.NAMESPACE);

				using (var stream = Asm.GetManifestResourceStream(asName))
				{
					// A missing resource returns null and is not cached, so it is looked up again
					// on the next call.
					if (stream == null)
					{
						return null;
					}

					// Later calls for the same path return this same instance.
					_imageTable[path] = new Bitmap(stream);
				}
			}

			return _imageTable[path];
		}

		public override int GetFolderContentCount(string path)
		{
			var key = path.Replace(Constants.NAMESPACE.ToLower(), Constants.NAMESPACE);
			if (!_folderContentsCount.ContainsKey(key))
			{
				return 0;
			}

			return _folderContentsCount[key];
		}
	}
}
