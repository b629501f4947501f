namespace RotationalView
{
	/// <summary>
	/// A flat button that also carries a page number.
	/// </summary>
	internal class FlatButtonView : FlatButton
    {
        public int page { get; set; } 
    }
}
