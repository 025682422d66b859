using System.IO;

namespace ARM.utils.io
{
	/// <summary>
	/// Small file-system helpers over System.IO.
	/// </summary>
	public static class ARMFileManager
	{
		/// <summary>
		/// True for an existing file or folder.
		/// </summary>
		public static bool Exists(string path)
		{
			if (string.IsNullOrEmpty(path)) return false;
			return File.Exists(path) || Directory.Exists(path);
		}

		/// <summary>
		/// The files of the folder that match the pattern (as "*.xml"), sorted by name, or null if
		/// the folder does not exist.
		/// </summary>
		public static FileInfo[] GetFilesOfDirectory(string path, string searchPattern)
		{
			if (!Directory.Exists(path)) return null;
			FileInfo[] files = new DirectoryInfo(path).GetFiles(searchPattern);
			System.Array.Sort(files, (a, b) => string.CompareOrdinal(a.Name, b.Name));
			return files;
		}

		/// <summary>
		/// The names (not paths) of the child folders, sorted, or null if the folder does not exist.
		/// </summary>
		public static string[] GetChildDirectoryNames(string path)
		{
			if (!Directory.Exists(path)) return null;
			string[] folders = Directory.GetDirectories(path);
			for (int i = 0; i < folders.Length; i++) {
				folders[i] = Path.GetFileName(folders[i]);
			}
			System.Array.Sort(folders, System.StringComparer.Ordinal);
			return folders;
		}

		/// <summary>
		/// The last part of a path or URL: "file:///data/a/b.unity3d" gives "b.unity3d".
		/// </summary>
		public static string GetFileName(string path)
		{
			return Path.GetFileName(path);
		}

		/// <summary>
		/// Creates the folder and any missing parents.
		/// </summary>
		public static void CreateFolderRecursivelyForPath(string path)
		{
			Directory.CreateDirectory(path);
		}
	}
}
