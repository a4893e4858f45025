namespace LorvoNo.Helpers
{
    public static class GeneralHelper
    {
    }
}
