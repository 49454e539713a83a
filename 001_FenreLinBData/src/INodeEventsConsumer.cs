/*
 * Single callback for an event a node generates, matching EventGeneratedHandler.
 */
namespace FenreLin.BData
{
		public interface INodeEventsConsumer
		{
			void EventGenerated(DataEvent ev);
		}
}
