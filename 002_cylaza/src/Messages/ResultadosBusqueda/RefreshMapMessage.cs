namespace cylaza.Messages.ResultadosBusqueda
{
    /// <summary>
    /// MessagingCenter message sent after the selected branch is stored, so the map redraws.
    /// </summary>
    public class RefreshMapMessage
    {
        public const string MessageName = "RefreshMapMessage";
    }
}
