namespace torneTec.ConfigurationDesk.ConfigurationManagerViews
{
	///<summary> Implements the base graphical window. </summary>
	public class BaseGraphicalWindow : BaseWindow
	{
        ///<summary> Main Constructor to initialize the <c>BaseGraphicalWindow</c> with windowid and controller. </summary>
        ///<param name="iD"> The IdConstant of the view. </param>
        ///<param name="controller"> The reference to the current controller. </param>
        public BaseGraphicalWindow(int iD, DsConfigurationController controller) : base( iD, controller) { }
	}
}
