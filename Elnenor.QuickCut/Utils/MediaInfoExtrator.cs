/*
 * Turns the MediaInfo library's text report on a media file into a MediaInformation object and
 * finds the files a main file depends on. Each public method opens the file through GetInfo, which
 * returns the report as text. ExtractMediaInfo parses "key : value" lines from that text.
 * GetSourceFiles instead scans the same report for "index_file" entries and resolves them to real
 * files. GetPlayPath builds on GetSourceFiles to join those paths for playback of DPX files.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using Elnenor.QuickCut.Utils;
using log4net;

namespace Elnenor.QuickCut.Utils
{
	[Export(typeof (IMediaInfoExtractor))]
	public class MediaInfoExtrator : IMediaInfoExtractor
	{
		/// <summary>
		/// Shared by every instance and set once in the static constructor, so the static helpers
		/// can log without an instance.
		/// </summary>
		private static readonly ILog s_log;

		#region | Constructor |

		static MediaInfoExtrator()
		{
			s_log = LogManager.GetLogger(typeof (MediaInfoExtrator));
		}

		#endregion

		#region | Public Methods |

		/// <summary>
		/// Uses the full report (empty "Complete" option). The parsed result is never null, and the
		/// extension can override the parsed Format.
		/// </summary>
		public MediaInformation GetInfo(String fileName)
		{
			var info = GetInform(fileName);

			s_log.DebugFormat("Загрузка информации  о файле: {0}", fileName);
			s_log.Debug(info);

			// An empty or whitespace report gives null, so the caller gets an object with default
			// values instead.
			var mediaInfo = ExtractMediaInfo(info) ?? new MediaInformation();

			// Matching is case-insensitive, so ".DPX" and ".dpx" both set the format.
			var extension = Path.GetExtension(fileName).ToLowerInvariant();

			if (extension == ".dpx")
			{
				mediaInfo.Format = "DPX";
			}
			else if (extension == ".cin")
			{
				mediaInfo.Format = "Cineon";
			}

			return mediaInfo;
		}

		/// <summary>
		/// Same as GetInfo but asks MediaInfo for its "general" report, and only the ".dpx"
		/// extension overrides Format.
		/// </summary>
		public MediaInformation GetGeneralInfo(String fileName)
		{
			var info = GetInfo(fileName, "general");

			var mediaInfo = ExtractMediaInfo(info) ?? new MediaInformation();

			if (Path.GetExtension(fileName).ToLowerInvariant() == ".dpx")
			{
				mediaInfo.Format = "DPX";
			}

			return mediaInfo;
			
		}

		/// <summary>
		/// The returned list always starts with mainFilePath, followed by each index_file target
		/// found on disk.
		/// </summary>
		public List<string> GetSourceFiles(string mainFilePath)
		{
			var inform = GetInform(mainFilePath);

			var sourceFiles = new List<string>();

			try
			{
				// The characters '\r' and '\n' are each separators, and RemoveEmptyEntries drops
				// the blank pieces left between them.
				var paths = inform.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

			 	foreach (var path in paths)
				{
					var file = path;

					if (file.StartsWith("  index_file="))
					{
						file = file.Remove(0, "  index_file=".Length).Replace("file://", "").Replace("%20", " ").Replace('/', '\\').Trim();

						sourceFiles.Add(file);
					}
				}
			}
			catch (Exception ex)
			{
				s_log.Error("Ошибка обработки файла: " + mainFilePath, ex);
			}

			var result = new List<string> {mainFilePath};

			// Counts resolved entries. Each fallback step below runs only while this is below
			// sourceFiles.Count.
			var exist = 0;
			for (var i = 0; i < sourceFiles.Count; i++)
			{
				if (File.Exists(sourceFiles[i]))
				{
					result.Add(sourceFiles[i]);
					exist++;
				}
			}

			if (exist != sourceFiles.Count)
			{
				// First fallback looks for a file with the same name, ignoring case, directly in
				// the main file's folder.
				var dirFiles = Directory.GetFiles(Path.GetDirectoryName(mainFilePath), "*", SearchOption.TopDirectoryOnly);

				foreach (var file in sourceFiles)
				{
					var fileName = Path.GetFileName(file);
					// Skips names already in the result, so a file is not added twice.
					if (result.Exists(found => Path.GetFileName(found).ToLowerInvariant() == fileName.ToLowerInvariant()))
					{
						continue;
					}
					for (var i = 0; i < dirFiles.Length; i++)
					{
						if (Path.GetFileName(dirFiles[i]).ToLowerInvariant() == fileName.ToLowerInvariant())
						{
							result.Add(dirFiles[i]);
							exist++;
							break;
						}
					}
				}
			}

			//Пробуем найти в папках
			if (exist != sourceFiles.Count)
			{
				// Second fallback searches each immediate subfolder of the main file's folder, one
				// level deep only.
				var dirs = Directory.GetDirectories(Path.GetDirectoryName(mainFilePath), "*", SearchOption.TopDirectoryOnly);

				foreach (var dir in dirs)
				{
					var dirFiles = Directory.GetFiles(dir, "*", SearchOption.TopDirectoryOnly);

					foreach (var file in sourceFiles)
					{
						var fileName = Path.GetFileName(file);
						if (result.Exists(found => Path.GetFileName(found).ToLowerInvariant() == fileName.ToLowerInvariant()))
						{
							continue;
						}
						for (var i = 0; i < dirFiles.Length; i++)
						{
							if (Path.GetFileName(dirFiles[i]).ToLowerInvariant() == fileName.ToLowerInvariant())
							{
								result.Add(dirFiles[i]);
								exist++;
								break;
							}
						}

						// Stops scanning this folder's names once every entry is resolved.
						if (sourceFiles.Count == exist)
						{
							break;
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Other extensions return the path unchanged. For ".dpx", the result is all paths from
		/// GetSourceFiles joined by ';', e.g. "a.dpx;b.dpx".
		/// </summary>
		public string GetPlayPath(string mainFilePath)
		{
			var ext = Path.GetExtension(mainFilePath);
			if (ext.ToLowerInvariant() != ".dpx")
			{
				return mainFilePath;
			}

			var paths = GetSourceFiles(mainFilePath);
			var path = "";
			for (var i = 0; i < paths.Count; i++)
			{
				path += paths[i] + ";";
			}

			// GetSourceFiles always returns at least mainFilePath, so path ends with ';' and is
			// never empty here.
			return path.Remove(path.Length - 1, 1);
		}

		#endregion

		#region | Helpers |

		private static string GetInform(string file)
		{
			return GetInfo(file, "");
		}

		/// <summary>
		/// The "Complete" option must be set before Inform() so that it shapes the report. Close()
		/// runs after the text is read.
		/// </summary>
		private static string GetInfo(string file, string option)
		{
			var mi = new MediaInfo();
			mi.Open(file);
			mi.Option("Complete", option);
			var info = mi.Inform();
			mi.Close();
			return info;
		}

		private static MediaInformation ExtractMediaInfo(String info)
		{
			if (String.IsNullOrWhiteSpace(info))
			{
				return null;
			}

			var mediaInformation = new MediaInformation();

			var reader = new StringReader(info);

			var line = reader.ReadLine();
			while (line != null)
			{
				// The split yields at most two parts, so a value that contains " : " stays whole.
				// Lines without the separator are ignored.
				var lineInfo = line.Split(new[] {" : "}, 2, StringSplitOptions.None);

				try
				{
					if (lineInfo.Length == 2)
					{
						// Keys must match exactly. A later line with the same key overwrites an
						// earlier value.
						switch (lineInfo[0])
						{
							case "Duration":
								mediaInformation.Duration = Int32.Parse(lineInfo[1], System.Globalization.CultureInfo.InvariantCulture);
								break;
							case "FrameRate":
								mediaInformation.FrameRate = Double.Parse(lineInfo[1], System.Globalization.CultureInfo.InvariantCulture);
								break;
							case "Width":
								mediaInformation.Width = Int32.Parse(lineInfo[1], System.Globalization.CultureInfo.InvariantCulture);
								break;
							case "Height":
								mediaInformation.Height = Int32.Parse(lineInfo[1], System.Globalization.CultureInfo.InvariantCulture);
								break;
							case "BitRate":
								mediaInformation.BitRate = Int32.Parse(lineInfo[1], System.Globalization.CultureInfo.InvariantCulture);
								break;
							case "Format":
								mediaInformation.Format = lineInfo[1];
								break;
							case "Format/Info":
								mediaInformation.VideoFormat = lineInfo[1];
								break;
							case "Format_Profile":
								mediaInformation.FormatProfile = lineInfo[1];
								break;
							case "AspectRatio":
								mediaInformation.AspectRatio = lineInfo[1];
								break;

							case "CodecID/Info":
								mediaInformation.CommercialFormat = lineInfo[1];
								break;
						}
					}
				}
				catch (Exception ex)
				{
					// A parse failure only skips this line, and the property keeps its previous
					// value. lineInfo[1] exists because parsing happens only when there are two
					// parts.
					s_log.Info("Ошибка при обработки информации " + lineInfo[0] + " значение " + lineInfo[1], ex);
				}

				line = reader.ReadLine();
				
			}

			return mediaInformation;
		}

		#endregion
	}
}
