/*
 * Loads and saves two settings files as XML in a given folder, choosing the type by comparing the
 * file name with the two known names. GetXmlData returns a QuikItems list or an
 * ObservableCollection of DdeGlass; SetXmlData writes a list back. Both create the folder first
 * and swallow I/O and serialization errors.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml.Serialization;
using Adapter.Model;

namespace Adapter.Quik.Settings
{
	internal class XmlHistory
	{
		/// <summary>
		/// Names start with a backslash and are appended straight to the folder path, so "dir"
		/// becomes "dir\QuikSettings.xml"; a path already ending in a backslash gives a doubled
		/// one.
		/// </summary>
		public static string FilenameQuikitems = "\\QuikSettings.xml";
		public static string FilenameDdeGlass = "\\QuikDdeGlass.xml";

		public static object GetXmlData(string filename, string pathSave)
		{
			string path = pathSave;
			if (!Directory.Exists(path))
			{
				DirectoryInfo directoryInfo = new DirectoryInfo(path);
				directoryInfo.Create();
			}
            if (filename == FilenameQuikitems)
            {
                try
                {
                    var reader = new XmlSerializer(typeof(QuikItems));

                    using (var file = new StreamReader(path + filename))
                    {
                        var overview = new QuikItems();
                        overview = (QuikItems)reader.Deserialize(file);
                        for (int i = 0; i < overview.Count; i++)
                        {
                            // Loaded items always start with IsConn false, whatever state was
                            // saved.
                            overview[i].IsConn = false;
                        }
                        return overview;
                    }
                }
                catch
                {
                    // A missing or unreadable file yields an empty QuikItems rather than null.
                    return new QuikItems();
                }
            }

		    if (filename == FilenameDdeGlass)
			{
				try
				{
					if (File.Exists(path+filename))
					{
						// Read as a List, then copied into an ObservableCollection of the same
						// items for the caller.
						var reader = new XmlSerializer(typeof(List<BelbeNor.Table.DdeGlass>));

						using (var file = new StreamReader(path+filename))
						{
							var overview = new List<BelbeNor.Table.DdeGlass>();
							overview = (List<BelbeNor.Table.DdeGlass>)reader.Deserialize(file);

							var l = new ObservableCollection<BelbeNor.Table.DdeGlass>();

							for (int i = 0; i < overview.Count; i++)
							{
								l.Add(overview[i]);
							}
							return l;
						}
					}

					return new ObservableCollection<BelbeNor.Table.DdeGlass>();

				}
				catch (Exception)
				{
					return new ObservableCollection<BelbeNor.Table.DdeGlass>();

				}
			}

		    // Any other file name gets null.
		    return null;
		}

		public static void SetXmlData(string filename, object List, string pathSave)
		{
			string path = pathSave;
			if (!Directory.Exists(path))
			{
				DirectoryInfo directoryInfo = new DirectoryInfo(path);
				directoryInfo.Create();
			}
		    // List must be a QuikItems here and a List of DdeGlass for the glass file; otherwise
		    // Serialize throws and the error is ignored.
		    if (filename == FilenameQuikitems)
		    {
		        try
		        {
		            var writer = new XmlSerializer(typeof(QuikItems));
		            using (var file = new StreamWriter(path + filename))
		            {
		                writer.Serialize(file, List);
		            }
		        }
		        catch
		        {
		            // ignored
		        }
		    }

		    if (filename == FilenameDdeGlass)
		    {
		        try
		        {
		            var writer = new XmlSerializer(typeof(List<BelbeNor.Table.DdeGlass>));
		            using (var file = new StreamWriter(path + filename))
		            {
		                writer.Serialize(file, List);
		            }
		        }
		        catch
		        {
		            // ignored
		        }
		    }
		}
	}
}
