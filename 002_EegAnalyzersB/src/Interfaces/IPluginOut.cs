/*
 * Defines the COM contracts between a host and its plugins: a reporter, an analyzer with its feed
 * calls, dispatch event interfaces that the plugin calls back on, a remote event feed, and a
 * factory that hands out IRunAnalyzer instances. Each exported interface has a fixed Guid, so a
 * rebuilt assembly keeps the identity that native clients know. Delegates that are not visible to
 * COM mirror the event signatures for managed use. A second namespace adds the electrode box enum
 * and the step image builder contract.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;

namespace EegAnalyzersB.Interfaces
{
  /// <summary>
  /// This interface derives from IUnknown, so callers bind through the vtable and call members by
  /// position; reordering, inserting or removing a member breaks clients that were built against
  /// this layout.
  /// </summary>
  [ComVisible(true)]
  [Guid("BF480CD0-4F3F-4b33-B633-EEC2BC3310DB")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IFenrelinReporter
  {
    int InitializeReporterStatic();
    void ReleaseReporterStatic();
    int InitializeReporter();
    void ReleaseReporter();
    int OpenReport(int hWnd, int mode);
    void CloseReport(int hWnd);
    string GetReporterName();
    string GetActionsList();
    void SetAction(string actionName);
  }

  /// <summary>
  /// This is a dispatch-only interface. Late-bound clients call its members by the DispId numbers,
  /// so those ids must stay stable, not the member order.
  /// </summary>
  [ComVisible(true)]
  [Guid("00804BF3-A6E7-48bd-AA61-477E1EA1FE55")]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  public interface IFenrelinPluginEvents
  {
    [DispId(1)]
    void OnGetExamTechInfo(out string examTechInfoXmlString);
    [DispId(2)]
    void OnGetExamPatientInfo(out string examPatientInfoXmlString);
    [DispId(3)]
    void OnGetPatientInfo(out string patientInfoXmlString);
    [DispId(4)]
    void OnCloseReport(int hWnd);
    [DispId(5)]
    void OnCopyToClipboard(string what);
  }

  [ComVisible(true)]
  [Guid("0437C2B0-679A-4799-8111-24AC4CBAF4FC")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IRunAnalyzerAz
  {
    int Anal_Open(int hWnd);
    void Anal_Close();
    void Anal_Resize();
    string Anal_GetName();
    /// <summary>
    /// The ref float is marshalled as a pointer to a single float rather than as an array. The ref
    /// int and ref string parameters let the callee write results back to the caller.
    /// </summary>
    void Anal_Feed(ref float iArray, double timeMsec, ref int ioRes, ref string oEvent, int iCount);
    void Anal_Start();
    void Anal_Stop();
  }

  /// <summary>
  /// DispIds 1 to 3 keep the same signatures as in IFenrelinPluginEvents, and the numbering runs on
  /// without gaps up to 17.
  /// </summary>
  [ComVisible(true)]
  [Guid("9F72671E-2EFF-4385-819F-64769A954C99")]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  public interface IRunAnalyzerEvents
  {
    [DispId(1)]
    void OnGetExamTechInfo([Out] out string examTechInfoXmlString);
    [DispId(2)]
    void OnGetExamPatientInfo([Out] out string examPatientInfoXmlString);
    [DispId(3)]
    void OnGetPatientInfo(out string patientInfoXmlString);
    [DispId(4)]
    void OnStartPlay(int nEpoch, short feedMode);
    [DispId(5)]
    void OnStopPlay();
    [DispId(6)]
    void OnGotoScan(uint scan);
    /// <summary>
    /// Both a scan number and a time in milliseconds come back through out parameters, so a
    /// dispatch caller gets both in one round trip.
    /// </summary>
    [DispId(7)]
    void OnGetPosition(out uint scan, out double timeMsec);
    [DispId(8)]
    void OnSetEventsToFeed(string eventTypes);
    [DispId(9)]
    void OnGiveFocusToClient();
    [DispId(10)]
    void OnSetActionsList(string actions);
    [DispId(11)]
    void OnEegEventDetected(string eegEventXml);
    [DispId(12)]
    void OnEegEventsDelete(string eventTypes, uint scanFrom, uint scanTo);   
    [DispId(13)]
    void OnGetNextEegEventReset(string eventTypes, uint scanFrom, uint scanTo);
    [DispId(14)]
    void OnGetNextEegEvent(out string eventStringXml);
    [DispId(15)]
    void OnGetSelectionScans(out string selectionScansStr);
    [DispId(16)]
    void OnSetSelectionScans(string selectionScansStr);
    [DispId(17)]
    void OnSetupClient(string setupStr);
  }

  /// <summary>
  /// Its DispIds start again at 1. This causes no clash with IRunAnalyzerEvents, because dispatch
  /// ids are scoped to a single interface.
  /// </summary>
  [ComVisible(true)]
  [Guid("DCEA4E4F-4B95-4409-B415-BB425EA515FA")]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  public interface IRunAnalyzerEventsAz
  {
    [DispId(1)]
    void GetFileInfo(string kList, out string vList, string sep1, string sep2);
    [DispId(2)]
    void StartPlay(int bEpochs, int feedMode);
    [DispId(3)]
    void StopPlay();
  }

  [ComVisible(true)]
  [Guid("AACE11CF-8D70-4cbc-B09C-9234AD3543E8")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IEegPluginRemote
  {
    bool  StartEegPluginRemote(string appName);
    bool  StopEegPluginRemote();
    bool FeedEvent(string xmlString);
  }

  /// <summary>
  /// This factory is IUnknown-based, and CreateAnalyzer returns the IRunAnalyzer contract declared
  /// in the same namespace.
  /// </summary>
  [ComVisible(true)]
  [Guid("9E5EA0F3-74A3-4ff7-8B2F-A3FA1DD0F339")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IRunAnalyzerFactory
  {
    int Startup();
    void Shutdown();
    IRunAnalyzer CreateAnalyzer();
  }

  /// <summary>
  /// These are managed-only delegates. Each one has exactly the signature of an event method
  /// declared above, so a handler can be stored and invoked without going through COM.
  /// </summary>
  [ComVisible(false)]
  public delegate void OnCloseReportDelegate(int hWnd);
  [ComVisible(false)]
  public delegate void OnCopyToClipboardDelegate(string what);
  [ComVisible(false)]
  public delegate void OnEegEventDetectedDelegate(string eegEventXml);
  [ComVisible(false)]
  public delegate void OnEegEventsDeleteDelegate(string eventTypes, uint scanFrom, uint scanTo);
  [ComVisible(false)]
  public delegate void OnGetExamPatientInfoDelegate(out string examPatientInfoXmlString);
  [ComVisible(false)]
  public delegate void OnGetExamTechInfoDelegate(out string examTechInfoXmlString);
  [ComVisible(false)]
  public delegate void OnGetNextEegEventDelegate(out string eventStringXml);
  [ComVisible(false)]
  public delegate void OnGetNextEegEventResetDelegate(string eventTypes, uint scanFrom, uint scanTo);
  [ComVisible(false)]
  public delegate void OnGetPatientInfoDelegate(out string patientInfoXmlString);
  [ComVisible(false)]
  public delegate void OnGetPositionDelegate(out uint scan, out double timeMsec);
  [ComVisible(false)]
  public delegate void OnGetSelectionScansDelegate(out string selectionScansStr);
  [ComVisible(false)]
  public delegate void OnGiveFocusToClientDelegate();
  [ComVisible(false)]
  public delegate void OnGotoScanDelegate(uint scan);
  [ComVisible(false)]
  public delegate void OnSetActionsListDelegate(string actions);
  [ComVisible(false)]
  public delegate void OnSetEventsToFeedDelegate(string eventTypes);
  [ComVisible(false)]
  public delegate void OnSetSelectionScansDelegate(string selectionScansStr);
  [ComVisible(false)]
  public delegate void OnSetupClientDelegate(string setupStr);
  [ComVisible(false)]
  public delegate void OnStartPlayDelegate(int nEpoch, short feedMode);
  [ComVisible(false)]
  public delegate void OnStopPlayDelegate();
}

namespace EegAnalyzersB
{
  /// <summary>
  /// The values after TenTwenty are implicit: NumericHuman is 1 and NumericRat is 2, so inserting a
  /// member in between shifts any number already stored.
  /// </summary>
  public enum ElectrodeBoxType
  {
    TenTwenty = 0,
    NumericHuman,
    NumericRat,
  }

  [ComVisible(false)]
  public interface IStepImageBuilder
  {
    void Resize(Size newSize, Graphics g);
    void DrawLabels();
    void DrawStep();
    void DrawLabelsAndStep();
    Rectangle EegRectangle { get; }
    Bitmap EegBitmap { get; }
  }
}
