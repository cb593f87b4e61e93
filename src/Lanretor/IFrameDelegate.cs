/*
 * Observer of a Frame's will/did show and hide steps and its focus changes.
 */
namespace Lanretor
{
	namespace UI
	{
		public interface IFrameDelegate
		{
			void FrameWillShow (Frame frame);
			void FrameDidShow (Frame frame);
			void FrameWillHide (Frame frame);
			void FrameDidHide (Frame frame);
			void FrameDidFocus (Frame frame);
			void FrameDidUnfocus (Frame frame);
		}
	}
}
