/*
 * Checks two navigation pieces: a size-limited stack of history entries, and how a history entry
 * classifies where it came from. The stack is filled past its limit so that the oldest entry is
 * dropped. An entry that matches the top by region, view type and source type counts as the top. A
 * private stub implements the command panel view model interface, so a source object can be a real
 * command panel rather than a plain object.
 */
using System;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Extensions;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.CommandPanels;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.Core
{
    public class NavigationHistoryTests
    {
        /// <summary>
        /// The stub exists only so that a source object implements ICommandPanelBaseVM. Its sizes,
        /// panel type and view type are fixed values.
        /// </summary>
        private class CommandPanelSource : ICommandPanelBaseVM
        {
            public double CurrentHeight { get; set; }
            public double CurrentWidth { get; set; }
            public PanelType PatternPanelType => PanelType.MasterDetail;
            public Type ViewType => typeof(string);
        }

        [Fact]
        public void AnEntryEqualToTheTopIsNotPushedTwiceAndTheStackKeepsItsNewestItems()
        {
            // The capacity is 2. After first, other and third are pushed, first is gone: Count is
            // 2, and pops return third, then other, then throw InvalidOperationException on the
            // empty stack.
            var stack = new LimitedStack<HistoryPath>(2);
            var first = new HistoryPath(RegionName.InformationPanelRegion, typeof(int), typeof(string), new object(), new CommandPanelSource());
            // The live objects differ, but region, view type and source type are the same.
            var again = new HistoryPath(RegionName.InformationPanelRegion, typeof(int), typeof(string), new object(), null);
            var other = new HistoryPath(RegionName.InformationPanelRegion, typeof(long), null, null, null);
            var third = new HistoryPath(RegionName.CommandPanelRegion, typeof(long), null, null, null);

            stack.Push(first);
            Assert.True(stack.IsTop(again));
            stack.Push(other);
            stack.Push(third);

            Assert.Equal(2, stack.Count);
            Assert.Same(third, stack.Pop());
            Assert.Same(other, stack.Pop());
            Assert.Throws<InvalidOperationException>(() => stack.Pop());
        }

        [Fact]
        public void ASourceIsACommandPanelOnlyWhenItsObjectIsACommandPanelViewModel()
        {
            // A command panel source also maps the source region to CommandPanelRegion. The same
            // types with a plain object as source are not a command panel.
            var fromPanel = new HistoryPath(RegionName.InformationPanelRegion, typeof(int), typeof(string), null, new CommandPanelSource());
            var fromView = new HistoryPath(RegionName.InformationPanelRegion, typeof(int), typeof(string), null, new object());

            Assert.True(fromPanel.SourceViewTypeIsCommandPanel);
            Assert.Equal(RegionName.CommandPanelRegion, fromPanel.SourceViewTypeRegionName);
            Assert.False(fromView.SourceViewTypeIsCommandPanel);
        }
    }
}
