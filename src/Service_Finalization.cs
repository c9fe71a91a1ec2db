/// <summary>
/// Lets the widgets of the scene being left finish what they started. The listeners belong to that
/// scene, so they are let go once called.
/// </summary>
public class Service_Finalization : Service
{
	public VoidEvent onFinalize;

	public void perform()
	{
		VoidEvent listeners = onFinalize;
		onFinalize = null;
		if (listeners != null) listeners();
	}
}
