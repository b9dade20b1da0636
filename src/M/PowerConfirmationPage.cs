/*
 * Lets the user continue only while the polled board power condition equals the condition named by
 * the page's Target attribute.
 */
namespace SVIUpdate.M
{
	public sealed class PowerConfirmationPage : AbstractTimerPage
	{
		public SVIBoard.PowerCondition Target
		{
			get { return (SVIBoard.PowerCondition)System.Enum.Parse(typeof(SVIBoard.PowerCondition), (string)Xml.Attribute("Target")); }
		}
		protected override System.Action TimerService
		{
			get { return ()=> { CanGoNext = (SVIBoard.CurrentPowerCondition == Target); }; }
		}
	}
}
