namespace Elnenor.QuickCut.Properties
{
    /// <summary>
    /// Messages of the processing (export and .mte files) shown by the timeline.
    /// </summary>
    internal static class ProcessingResources
    {
        internal const string EncodingFailed = "Não foi possível exportar a região.";

        internal const string ErroSavingMTE = "Erro no arquivo MTE: ";
    }

    /// <summary>
    /// Captions shared by the dialogs.
    /// </summary>
    internal static class CoreResources
    {
        internal const string dlgCapError = "Erro";
    }
}
