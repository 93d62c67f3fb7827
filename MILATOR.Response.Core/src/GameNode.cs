/*
 * Abstract game entry holding only a back-link to its Player.
 */
namespace MILATOR.Response.Core
{
	public abstract class GameNode
	{
		public Player Player { get; set; }
	}
}
