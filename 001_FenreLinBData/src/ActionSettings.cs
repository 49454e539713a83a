/*
 * Abstract settings object that an Action carries, which subclasses make copyable and editable.
 */
namespace FenreLin.BData
{
	/// <summary>
	/// 可配置的一个或多个Action。
	/// </summary>
	public abstract class ActionSettings
	{
		public abstract ActionSettings CreateCopy();
		public abstract bool Edit();
	}
}
