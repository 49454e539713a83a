// Enums of FenreLin.EegControls, written from their uses in this library.
namespace FenreLin.EegControls
{
	/// <summary>
	/// Holds the enums of CustomButton.
	/// </summary>
	public static class enumType
	{
		public enum BtnShape { Rectangle }
		public enum BtnStyle { Transparent }
	}

	public enum Orientations { Horizontal }
	public enum CornerStyles { Rectangle }
	public enum Poles { RightOrDown }
}
