/*
 * A page that holds one progress unit and sends every key press and app report down the same
 * route: reload the player if a reload is available, otherwise start play if a name has been
 * entered, otherwise return to the lobby.
 */
using System;
using MILATOR.Response.Wordpad.Device;
using MILATOR.Response.Wordpad.Game;
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Pages;
using MILATOR.Wordvote.Logic;

namespace MILATOR.Wordvote.Interface
{
    public class ProgressWordpadPage : WordpadPage
    {
        public override void AddPageDependentUnits()
        {
            AddDependentUnit(new ProgressWordpadInterfaceUnit());
        }

        protected override Type[] ListRequiredInterfaceUnits()
        {
            // Returns null and lists no required units.
            return null;
        }

        public override void ProcessKeyPress(IWordpadGame game, WordpadDeviceNode node, KeyEnum key)
        {
            // The key is not used, and index 0 is passed because ProcessAppReport ignores its
            // index.
            this.ProcessAppReport(game, node, 0);
        }

        public override void ProcessAppReport(IWordpadGame game, WordpadDeviceNode node, int index)
        {
            var player = node.WordpadPlayer;
            // The cast throws InvalidCastException if the player's game node is not a
            // WordvoteGameNode.
            var gameNode = (WordvoteGameNode)player.GameNode;

            if (player.IsReloadAvailable)
            {
                game.OnWordpadCommandReload(player);
            }
            else
            {
                // Reached only when no reload is available.
                if (gameNode.NameEntered)
                {
                    //not reloading -- play!
                    game.OnWordpadCommandStart(player);
                }
                else
                {
                    //not reloading, name entry hasn't been written yet -- go make some names!
                    game.OnWordpadCommandLobby(player, false);
                }
            }
        }
    }
}
