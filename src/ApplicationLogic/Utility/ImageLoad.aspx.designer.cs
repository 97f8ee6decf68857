namespace IxtaBex.ApplicationLogic.Utility
{
    public partial class ImageLoad
    {
    }
}
