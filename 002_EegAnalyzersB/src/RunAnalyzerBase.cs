/*
 * Declares enums for who opened the options dialog, the analyzer mode and its run state. It also
 * declares flag enums that report how two channels, or two exam tech info records, differ.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Drawing;
using System.Runtime.InteropServices;

namespace EegAnalyzersB
{
  [ComVisible(false)]
  public enum OptionsDialogMode
  {
    CalledFromApplication = 0x0,
    CalledFromPlugin = 0x1,
  };

  [ComVisible(false)]
  public enum RunAnalyzerMode
  {
    Review = 0x0,
    Acquisition = 0x1,
  };

  [ComVisible(false)]
  public enum RunAnalyzerState
  {
    Reset = 0x0,
    Running = 0x1,
    Paused = 0x2,
  };

  /// <summary>
  /// Each value is a distinct bit, so several differences can be ORed into one result.
  /// </summary>
  internal enum ChannelDifference
  {
    Name = 0x1,
    Type = 0x2,
    UvPerBit = 0x4,
    UvPerMm = 0x8,
    LoFilter = 0x10,
    HiFilter = 0x20,
    NotchFilter = 0x40,
    Color = 0x80,
    SampleRate = 0x100,
  };

  public enum ExamTechInfoDifference
  {
    CheckedChannels = 0x1,
    Montage = 0x2,
    ArgOneNull = 0x8000,
    ArgTwoNull = 0x4000,
  };
}
