/*
 * Writes an OPML file listing the feeds that FeedMapper.Find(null) returns, so that OpmlParser can
 * read them back. Serialise creates the file and sets the writer field before DoSerialise runs,
 * because DoSerialise writes only through that field. The output is an opml root holding a head
 * with a fixed title, then a body with one outline per feed. Any exception is logged when logging
 * is on and is not passed to the caller.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;

namespace FeedGarner.src
{
	/// <summary>
	/// A simple serialiser for a OPML file.
	/// </summary>
	public class OpmlSerialiser
	{
		private XmlTextWriter writer;

		/// <summary>
		/// Serialiser the feeds.
		/// </summary>
		/// <param name="fileName">The destination file.</param>
		public void Serialise(string fileName)
		{
			writer = null;
			FileStream fileStream = null;

			try
			{
				fileStream = File.Create(fileName);
				// A null encoding makes XmlTextWriter write UTF-8 and leave the encoding out of
				// the XML declaration.
				writer = new XmlTextWriter(fileStream, null);
				writer.Formatting = Formatting.Indented;
				DoSerialise();
			}
			catch (Exception e)
			{
				if (Settings.GetSettings.UseLog) ErrorLog.Log("OpmlSerialiser.Serialise", e.Message);
			}
			finally
			{
				// The writer is closed before the stream so that its buffered output is flushed
				// into the file first.
				if (writer != null) writer.Close();
				if (fileStream != null) fileStream.Close();
			}
		}

		/// <summary>
		/// Adds the elements to the OPML file.
		/// </summary>
		private void DoSerialise()
		{
			writer.WriteStartDocument();
			writer.WriteStartElement(FeedGarner.OpmlOpmlElement);
			writer.WriteStartElement(FeedGarner.OpmlHeadElement);
			writer.WriteStartElement(FeedGarner.OpmlTitleElement);
			writer.WriteString(FeedGarner.OpmlTitleString);
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteStartElement(FeedGarner.OpmlBodyElement);

			ArrayList list = FeedMapper.Find(null);

			for (int i = 0; i < list.Count; ++i)
			{
				writer.WriteStartElement(FeedGarner.OpmlOutlineElement);
				// Each outline gets the type value that OpmlParser checks for, so every feed
				// written here is picked up again on import.
				writer.WriteAttributeString(FeedGarner.OpmlOutlineTypeAttribute, FeedGarner.OpmlOutlineTypeValue);
				writer.WriteAttributeString(FeedGarner.OpmlOutlineTitleAttribute, ((Feed) list[i]).Title);
				writer.WriteAttributeString(FeedGarner.OpmlOutlineXmlUrlAttribute, ((Feed) list[i]).Link);
				writer.WriteAttributeString(FeedGarner.OpmlOutlineDescriptionAttribute, ((Feed) list[i]).Description);
				writer.WriteEndElement();
			}

			// The first call closes body, the second closes opml.
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
	}
}
