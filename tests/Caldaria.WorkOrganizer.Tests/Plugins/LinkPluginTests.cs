/*
 * Checks the calendar and chat link plugins, each of which returns the text of a file named after
 * the plugin in the current directory. The tests write those files, compare the returned text and
 * the button number, and delete the files in finally blocks, so a failed assert leaves no file
 * behind.
 */
using System.IO;
using Caldaria.WorkOrganizer.Common.CalendarInterfaces;
using Caldaria.WorkOrganizer.Common.ChatInterfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using CalendarLink;
using ChatLink;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.Plugins
{
    public class LinkPluginTests
    {
        [Fact]
        public void EachCalendarLinkGivesTheTextOfItsFileForItsButton()
        {
            var links = new IAddTextToCalendarMeetingDescription[] { new CalendarLinkOne(), new CalendarLinkTwo(), new CalendarLinkTree() };
            var files = new[] { "CalendarLinkOne.txt", "CalendarLinkTwo.txt", "CalendarLinkTree.txt" };
            try
            {
                for (int i = 0; i < links.Length; i++)
                {
                    File.WriteAllText(files[i], "https://meet.example/" + i);
                }

                for (int i = 0; i < links.Length; i++)
                {
                    // The plugin at position i reports the button value i: the second plugin, at i
                    // = 1, has the button type whose value is 1.
                    Assert.Equal((CalendarMeetingLinkButtonType)i, links[i].ButtonNumber);
                    Assert.Equal("https://meet.example/" + i, links[i].ReturnTextToCalendarMeetingDescription());
                }
            }
            finally
            {
                foreach (var file in files)
                {
                    File.Delete(file);
                }
            }
        }

        [Fact]
        public void ChatLinkGivesTheTextOfItsFileWithoutButton()
        {
            IAddTextToChatMessage chatLink = new ChatLinkOne();
            try
            {
                File.WriteAllText("ChatLinkOne.txt", "see https://chat.example");
                Assert.Equal("see https://chat.example", chatLink.ReturnTextTForChatMesage());
                Assert.Equal(ChatMessageLinkButtonType.NoButton, chatLink.ButtonNumber);
            }
            finally
            {
                File.Delete("ChatLinkOne.txt");
            }

            // Once the file is deleted, reading it again throws FileNotFoundException, so the
            // plugin reads the file on every call rather than returning the earlier text.
            Assert.Throws<FileNotFoundException>(() => chatLink.ReturnTextTForChatMesage());
        }
    }
}
