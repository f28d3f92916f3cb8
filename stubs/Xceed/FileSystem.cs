// Stand-in for Xceed.FileSystem (part of the Xceed Zip for .NET library): the disk file and folder
// types, the events that report progress and item errors while zipped files are copied, and the
// licence holder. Only the members rbDisaster calls; the zip work itself is in Zip.cs.
using System;

namespace Xceed.FileSystem
{
	public static class Licenser
	{
		// Only kept: this stand-in needs no licence.
		public static string LicenseKey { get; set; }
	}

	public abstract class AbstractFile
	{
		public string FullName { get; protected set; }
		public virtual string Name { get { return System.IO.Path.GetFileName(FullName); } }
	}

	public abstract class AbstractFolder
	{
		public string FullName { get; protected set; }
	}

	public class DiskFile : AbstractFile
	{
		public DiskFile(string fullName)
		{
			FullName = fullName;
		}
	}

	public class DiskFolder : AbstractFolder
	{
		public DiskFolder(string fullName)
		{
			FullName = fullName;
		}
	}

	public class FileSystemEventArgs : EventArgs
	{
		public FileSystemEventArgs(object userData)
		{
			UserData = userData;
		}

		public object UserData { get; private set; }
	}

	public class ByteProgressionEventArgs : FileSystemEventArgs
	{
		public ByteProgressionEventArgs(object userData) : base(userData) { }
	}

	public class ItemProgressionEventArgs : FileSystemEventArgs
	{
		public ItemProgressionEventArgs(object userData) : base(userData) { }
	}

	public class ItemExceptionEventArgs : FileSystemEventArgs
	{
		public ItemExceptionEventArgs(object userData, Exception exception) : base(userData)
		{
			Exception = exception;
		}

		public Exception Exception { get; private set; }
	}

	public delegate void ByteProgressionEventHandler(object sender, ByteProgressionEventArgs e);
	public delegate void ItemProgressionEventHandler(object sender, ItemProgressionEventArgs e);
	public delegate void ItemExceptionEventHandler(object sender, ItemExceptionEventArgs e);

	public class FileSystemEvents
	{
		public event ByteProgressionEventHandler ByteProgression;
		public event ItemProgressionEventHandler ItemProgression;
		public event ItemExceptionEventHandler ItemException;

		internal void OnByteProgression(object sender, object userData)
		{
			if (ByteProgression != null)
				ByteProgression(sender, new ByteProgressionEventArgs(userData));
		}

		internal void OnItemProgression(object sender, object userData)
		{
			if (ItemProgression != null)
				ItemProgression(sender, new ItemProgressionEventArgs(userData));
		}

		internal void OnItemException(object sender, object userData, Exception exception)
		{
			if (ItemException != null)
				ItemException(sender, new ItemExceptionEventArgs(userData, exception));
		}
	}
}
