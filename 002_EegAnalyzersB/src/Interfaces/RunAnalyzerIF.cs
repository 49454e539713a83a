/*
 * Declares the main IRunAnalyzer COM contract that the host drives, from initialize and open,
 * through feeding data, events and exam info, to stop and release. It also declares a time mode
 * enum that is kept out of COM.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace EegAnalyzersB.Interfaces
{
  [ComVisible(true)]
  [Guid("20B09B49-0D30-40F7-A37F-2652983A1D38")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IRunAnalyzer
  {
    int InitializeAnalyzer();
    void ReleaseAnalyzer();
    int OpenAnalyzer(int hWnd, int mode);
    void CloseAnalyzer();
    void ResizeAnalyzerWindow();
    string GetAnalyzerName();
    /// <summary>
    /// SizeParamIndex 0 makes the marshaller take the array length from numberOfArrayElements when
    /// the call comes from native code.
    /// </summary>
    int FeedData(int numberOfArrayElements, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] float[] dataArray, uint scanNumber, double timeSec);
    int FeedOneEvent(string eventStringXml);
    int FeedEvents(string eventsStringXml);
    int StartAnalyzer();
    int StopAnalyzer();
    int SetExamTechInfo(string examTechInfoStringXml);
    int SetExamPatientInfo(string examPatientInfoStringXml);
    int SetPatientInfo(string patientInfoStringXml);
    int ProcessHotKey(string hotKeyString);
    int SetAction(string action);
    int FeedXml(string xmlString);
  }
}

namespace EegAnalyzersB
{
  [ComVisible(false)]
  public enum TimeMode
  {
    ElapsedSeconds = 0x0,
    ElapsedTimeSpan = 0x1,
  };
}
