/*
 * Exposes the intro text and a settable flag for the progress ring's visibility.
 */
namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.Intro
{
	public interface IIntroVM
	{
		string IntroText { get; }
		bool ProgressRingVisible { get; set; }
	}
}
