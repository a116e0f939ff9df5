/// <summary>
/// Passes a back button press to the owner's Back method.
/// </summary>
public class PartBackController : IxdaLixPartableBehaviour<IBackable>
{
    public void Button()
    {
        this.owner.Back();
    }
}
