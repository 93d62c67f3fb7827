/*
 * Unit tests of the Player base class, run through empty subclasses: how the full name is built
 * from chip id and name parts, which property-change notices are raised, and how attaching device
 * and game nodes links both sides.
 */
using System;
using System.Collections.Generic;
using MILATOR.Response.Core;
using Xunit;

namespace MILATOR.Tests.Core
{
    public class PlayerTests
    {
        /// <summary>
        /// Empty subclasses give instances of Player, DeviceNode and GameNode with nothing added to
        /// them.
        /// </summary>
        class TestPlayer : Player { }
        class TestDeviceNode : DeviceNode { }
        class TestGameNode : GameNode { }

        [Fact]
        public void FullNameLabelsAnonymousAndTeacherHandsetsAndDropsBlankParts()
        {
            var player = new TestPlayer { ChipId = 12 };
            // With no name, chip id 12 gives "Handset 12" and chip id 0 gives "Teacher"; blank
            // name parts are dropped, with no stray space.
            Assert.Equal("Handset 12", PlayerHelper.GetFullName(player));
            player.ChipId = 0;
            Assert.Equal("Teacher", PlayerHelper.GetFullName(player));
            player.Forename = "Ann";
            player.Surname = " ";
            Assert.Equal("Ann", player.FullName);
            player.Surname = "Lee";
            Assert.Equal("Ann Lee", player.FullName);
            Assert.Equal("Lee", PlayerHelper.GetFullName(" ", "Lee"));
            Assert.Equal(string.Empty, PlayerHelper.GetFullName(null, " "));
        }

        [Fact]
        public void ChangesRaiseNoticesOnlyWhenTheValueChanges()
        {
            var player = new TestPlayer();
            var notices = new List<string>();
            player.PropertyChanged += (s, e) => notices.Add(e.PropertyName);
            player.Forename = "Ann";
            player.Forename = "Ann";
            player.UniqueId = "7";
            player.Blocked = true;
            player.Blocked = true;
            // Setting Forename to the value it already has, and Blocked to true a second time,
            // raise nothing; the first Forename change raises IsAnonymous and FullName after it.
            Assert.Equal(new[] { "Forename", "IsAnonymous", "FullName", "UniqueId", "Blocked" }, notices);
        }

        [Fact]
        public void AttachLinksBothSidesAndRejectsNull()
        {
            var player = new TestPlayer();
            var device = new TestDeviceNode();
            var game = new TestGameNode();
            player.AttachDeviceNode(device);
            player.AttachGameNode(game);
            Assert.Same(device, player.DeviceNode);
            Assert.Same(player, device.Player);
            Assert.Same(game, player.GameNode);
            Assert.Same(player, game.Player);
            Assert.Throws<ArgumentNullException>(() => player.AttachDeviceNode(null));
            Assert.Throws<ArgumentNullException>(() => player.AttachGameNode(null));
            // A rejected null leaves the node attached before it in place.
            Assert.Same(device, player.DeviceNode);
        }
    }
}
