/*
 * Abstract device entry with an ID, pointing back to its Player.
 */
namespace MILATOR.Response.Core
{
	public abstract class DeviceNode
	{
		public int ID { get; set; }

		public Player Player { get; set; }
	}
}
