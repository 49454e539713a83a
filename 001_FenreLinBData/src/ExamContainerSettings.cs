/*
 * Stores one font size name taken from an ExamContainer and applies it back through SetFontSizes.
 * It lets the container's font size be captured and later restored.
 */
namespace FenreLin.BData
{
	public class ExamContainerSettings
	{
		#region Public Properties
		public string FontSizeName
		{
			get { return m_FontSizeName; }
			set { m_FontSizeName = value; }
		}
		#endregion

		#region private fields
		/// <summary>
		/// Matches the string GetFontSizeName returns when the sizes differ.
		/// </summary>
		private string m_FontSizeName = "Unknown";
		#endregion

		#region Apply Methods
		public void ApplyToExamContainer( ExamContainer examContainer )
		{
			examContainer.SetFontSizes( FontSizeName );
		}
		#endregion

		#region Factory Methods
		public static ExamContainerSettings CreateFromExamContainer( ExamContainer examContainer )
		{
			ExamContainerSettings examContainerSettings = new ExamContainerSettings();
			examContainerSettings.FontSizeName = examContainer.GetFontSizeName();
			return examContainerSettings;
		}
		#endregion
	}
}
