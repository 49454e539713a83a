using System;
using System.Collections.Generic;
using System.IO;

namespace FenreLin.BData
{
/// <summary>
/// Comparator for drag & drop filepaths, so files come before directories
/// </summary>
public class DragAndDropComparer<T> : IComparer<T>
{
	/// <summary>
	/// Only folder versus non-folder is ordered; any two of the same kind compare equal, and
	/// List.Sort is not stable, so their relative order may change.
	/// </summary>
	public int Compare( T x, T y )
	{
		String filename1 = x as String;
		String filename2 = y as String;
		if( Directory.Exists( filename1 ) )
		{
			if( Directory.Exists( filename2 ) )
				return 0;
			else
				return 1;  // File 1 is a dir, file 2 is not a dir, so file 2 goes first
		}
		else
		{
			if( Directory.Exists( filename2 ) )
				return -1;  // File 2 is a dir, file 1 is not a dir, so file 1 goes first
			else
				return 0;
		}
	}
}
}
