using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace EegAnalyzersB
{
	/// <summary>
	/// One exam channel as the host describes it in ExamTechInfo.
	/// </summary>
	[ComVisible(false)]
	public class Channel
	{
		public string name;
		public double sampleRate;
		public double uvPerBit;
	}

	/// <summary>
	/// Exam technical information, sent by the host as XmlSerializer XML.
	/// </summary>
	[ComVisible(false)]
	public class ExamTechInfo
	{
		public DateTime BeginDateTime;
		public double sampleRate;
		public int epochsPerSecond;
		public uint examSizeScan;
		public int Nchan;
		public Channel[] channels;
		// indexes into channels of the checked channels
		public Int16[] chChecked;

		public static ExamTechInfo DeserializeXml(string xml)
		{
			return (ExamTechInfo)new XmlSerializer(typeof(ExamTechInfo)).Deserialize(new StringReader(xml));
		}

		/// <summary>
		/// Compare returns the ExamTechInfoDifference bits: CheckedChannels when chChecked
		/// differ, Montage when the channels differ, ArgOneNull/ArgTwoNull for a null argument;
		/// 0 when nothing differs.
		/// </summary>
		public static int Compare(ExamTechInfo a, ExamTechInfo b)
		{
			int diff = 0;
			if (a == null)
				diff |= (int)ExamTechInfoDifference.ArgOneNull;
			if (b == null)
				diff |= (int)ExamTechInfoDifference.ArgTwoNull;
			if (diff != 0)
				return diff;

			if (a.channels.Length != b.channels.Length)
				diff |= (int)ExamTechInfoDifference.Montage;
			else
				for (int i = 0; i < a.channels.Length; i++)
					if (a.channels[i].name != b.channels[i].name || a.channels[i].sampleRate != b.channels[i].sampleRate
						|| a.channels[i].uvPerBit != b.channels[i].uvPerBit)
						diff |= (int)ExamTechInfoDifference.Montage;

			if (a.chChecked.Length != b.chChecked.Length)
				diff |= (int)ExamTechInfoDifference.CheckedChannels;
			else
				for (int i = 0; i < a.chChecked.Length; i++)
					if (a.chChecked[i] != b.chChecked[i])
						diff |= (int)ExamTechInfoDifference.CheckedChannels;
			return diff;
		}
	}

	/// <summary>
	/// Exam patient information sent by the host; nothing here reads its fields.
	/// </summary>
	[ComVisible(false)]
	public class ExamPatientInfo
	{
		public static ExamPatientInfo DeserializeXml(string xml)
		{
			return (ExamPatientInfo)new XmlSerializer(typeof(ExamPatientInfo)).Deserialize(new StringReader(xml));
		}
	}

	/// <summary>
	/// Patient information sent by the host; nothing here reads its fields.
	/// </summary>
	[ComVisible(false)]
	public class PatientInfo
	{
		public static PatientInfo DeserializeXml(string xml)
		{
			return (PatientInfo)new XmlSerializer(typeof(PatientInfo)).Deserialize(new StringReader(xml));
		}
	}

	/// <summary>
	/// An exam event sent by the host: its exam scan, its exam time in seconds, type, text and
	/// source.
	/// </summary>
	[ComVisible(false)]
	public class EegEvent
	{
		public uint scan;
		public double time;
		public string type;
		public string text;
		public string source;

		public static EegEvent DeserializeXml(string xml)
		{
			return (EegEvent)new XmlSerializer(typeof(EegEvent)).Deserialize(new StringReader(xml));
		}

		public static EegEvent[] DeserializeEventsXml(string xml)
		{
			return (EegEvent[])new XmlSerializer(typeof(EegEvent[])).Deserialize(new StringReader(xml));
		}
	}
}
