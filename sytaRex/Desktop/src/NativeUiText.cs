/*
 * Holds the desktop-side UI strings (dialog titles and messages, tray menu labels, file-dialog
 * filters) in six fixed language tables and returns one by language code and key. Lookup falls
 * back twice: an unrecognised language uses the en-US table, and a key missing from the chosen
 * table is read from en-US instead. This means en-US must contain every key that any caller asks
 * for, while the other tables may leave keys out.
 */
namespace sytaRex.Desktop;

/// <summary>
/// Holds no state besides the table, which is built once when the type is first initialised and
/// after that is only read, by Get.
/// </summary>
internal static class NativeUiText
{
    /// <summary>
    /// Outer keys are culture codes and inner keys are string ids, both compared ordinally, so
    /// matching is exact and case-sensitive: "pt-BR" matches but "pt-br", "pt" or "pt-PT" do not.
    /// Filter values follow the "Description|pattern" pairing used by Windows file dialogs, and
    /// "\n" inside a message is a line break. The es, de, fr and it tables have no
    /// chooseStandaloneDownloadFolderTitle entry, so for those languages that key resolves to the
    /// English text.
    /// </summary>
    private static readonly IReadOnlyDictionary<string, IReadOnlyDictionary<string, string>> Values =
        new Dictionary<string, IReadOnlyDictionary<string, string>>(StringComparer.Ordinal)
        {
            ["en-US"] = new Dictionary<string, string>(StringComparer.Ordinal)
            {
                ["exitPausedTitle"] = "Exit with update paused",
                ["exitPausedMessage"] = "The update is paused. Your progress will be preserved so you can continue when you open iCC again. Do you want to exit?",
                ["pausePendingExitMessage"] = "The pause is still being completed. Wait until the update is paused before exiting to preserve your progress.",
                ["trayOpen"] = "Open iCC",
                ["trayExit"] = "Exit",
                ["chooseDownloadFolderTitle"] = "Choose download folder",
                ["chooseStandaloneDownloadFolderTitle"] = "Choose standalone downloads folder",
                ["exportBackupTitle"] = "Export iCC backup",
                ["importBackupTitle"] = "Import iCC backup",
                ["backupFilter"] = "iCC Backup (*.iccbackup)|*.iccbackup",
                ["exportDiagnosticsTitle"] = "Export iCC diagnostics",
                ["diagnosticsFilter"] = "ZIP file (*.zip)|*.zip",
                ["profileListFilter"] = "Profile list (*.txt)|*.txt",
                ["textFileFilter"] = "Text file (*.txt)|*.txt",
                ["exportProfileListTitle"] = "Export profile list",
                ["selectProfileFile"] = "Select a TXT profile list.",
                ["invalidProfileExportFormat"] = "Invalid export format.",
                ["exitDuringUpdateMessage"] = "An update is in progress.\nExiting will interrupt the current update.\nDo you really want to exit?",
                ["exitDuringUpdateTitle"] = "Exit during update",
                ["forceExitMessage"] = "The update did not respond to the stop command.\nDo you want to force exit?\n\nThe current update may remain incomplete and will be checked again on the next run.",
                ["forceExitTitle"] = "Force exit",
                ["stopBeforeExitFailed"] = "The update could not be stopped safely. iCC will remain open.",
                ["exitConfirmTitle"] = "Exit iCC",
                ["exitConfirmMessage"] = "The update is paused and its progress will be kept.\nDo you want to exit iCC?",
                ["trayPauseBeforeExit"] = "The update is being paused. iCC can be closed once the pause is complete.",
                ["importFailureSession"] = "Session problem",
                ["importFailureItems"] = "Failed items"
            },
            ["pt-BR"] = new Dictionary<string, string>(StringComparer.Ordinal)
            {
                ["exitPausedTitle"] = "Sair com atualização pausada",
                ["exitPausedMessage"] = "A atualização está pausada. Seu progresso será preservado para continuar quando abrir o iCC novamente. Deseja sair?",
                ["pausePendingExitMessage"] = "A pausa ainda está sendo concluída. Aguarde a atualização ficar pausada para sair preservando o progresso.",
                ["trayOpen"] = "Abrir iCC",
                ["trayExit"] = "Sair",
                ["chooseDownloadFolderTitle"] = "Escolher pasta de downloads",
                ["chooseStandaloneDownloadFolderTitle"] = "Escolher pasta de downloads avulsos",
                ["exportBackupTitle"] = "Exportar backup do iCC",
                ["importBackupTitle"] = "Importar backup do iCC",
                ["backupFilter"] = "Backup iCC (*.iccbackup)|*.iccbackup",
                ["exportDiagnosticsTitle"] = "Exportar diagnóstico do iCC",
                ["diagnosticsFilter"] = "Arquivo ZIP (*.zip)|*.zip",
                ["profileListFilter"] = "Lista de perfis (*.txt)|*.txt",
                ["textFileFilter"] = "Arquivo de texto (*.txt)|*.txt",
                ["exportProfileListTitle"] = "Exportar lista de perfis",
                ["selectProfileFile"] = "Selecione um arquivo TXT de perfis.",
                ["invalidProfileExportFormat"] = "Formato de exportação inválido.",
                ["exitDuringUpdateMessage"] = "Há uma atualização em andamento.\nSair interromperá a atualização atual.\nDeseja realmente sair?",
                ["exitDuringUpdateTitle"] = "Sair durante a atualização",
                ["forceExitMessage"] = "A atualização não respondeu ao comando de parada.\nDeseja forçar a saída?\n\nA atualização atual poderá ficar incompleta e será verificada novamente na próxima execução.",
                ["forceExitTitle"] = "Forçar saída",
                ["stopBeforeExitFailed"] = "Não foi possível interromper a atualização com segurança. O iCC permanecerá aberto.",
                ["exitConfirmTitle"] = "Sair do iCC",
                ["exitConfirmMessage"] = "A atualização está pausada e o progresso será preservado.\nDeseja sair do iCC?",
                ["trayPauseBeforeExit"] = "A atualização está sendo pausada. O iCC poderá ser fechado quando a pausa for concluída.",
                ["importFailureSession"] = "Problema na sessão",
                ["importFailureItems"] = "Itens com falha"
            },
            ["es"] = new Dictionary<string, string>(StringComparer.Ordinal)
            {
                ["exitPausedTitle"] = "Salir con la actualización en pausa",
                ["exitPausedMessage"] = "La actualización está en pausa. Se conservará su progreso para continuar cuando vuelva a abrir iCC. ¿Desea salir?",
                ["pausePendingExitMessage"] = "La pausa aún se está completando. Espere a que la actualización esté en pausa para salir conservando el progreso.",
                ["trayOpen"] = "Abrir iCC",
                ["trayExit"] = "Salir",
                ["chooseDownloadFolderTitle"] = "Elegir carpeta de descargas",
                ["exportBackupTitle"] = "Exportar copia de seguridad de iCC",
                ["importBackupTitle"] = "Importar copia de seguridad de iCC",
                ["backupFilter"] = "Copia de seguridad iCC (*.iccbackup)|*.iccbackup",
                ["exportDiagnosticsTitle"] = "Exportar diagnóstico de iCC",
                ["diagnosticsFilter"] = "Archivo ZIP (*.zip)|*.zip",
                ["profileListFilter"] = "Lista de perfiles (*.txt)|*.txt",
                ["textFileFilter"] = "Archivo de texto (*.txt)|*.txt",
                ["exportProfileListTitle"] = "Exportar lista de perfiles",
                ["selectProfileFile"] = "Selecciona una lista de perfiles TXT.",
                ["invalidProfileExportFormat"] = "Formato de exportación no válido.",
                ["exitDuringUpdateMessage"] = "Hay una actualización en curso.\nSalir interrumpirá la actualización actual.\n¿Realmente desea salir?",
                ["exitDuringUpdateTitle"] = "Salir durante la actualización",
                ["forceExitMessage"] = "La actualización no respondió al comando de detención.\n¿Desea forzar la salida?\n\nLa actualización actual puede quedar incompleta y se comprobará de nuevo en la próxima ejecución.",
                ["forceExitTitle"] = "Forzar salida",
                ["stopBeforeExitFailed"] = "No se pudo detener la actualización de forma segura. iCC permanecerá abierto.",
                ["exitConfirmTitle"] = "Salir de iCC",
                ["exitConfirmMessage"] = "La actualización está en pausa y se conservará el progreso.\n¿Desea salir de iCC?",
                ["trayPauseBeforeExit"] = "La actualización se está pausando. Podrá cerrar iCC cuando la pausa se complete.",
                ["importFailureSession"] = "Problema de sesión",
                ["importFailureItems"] = "Elementos con error"
            },
            ["de"] = new Dictionary<string, string>(StringComparer.Ordinal)
            {
                ["exitPausedTitle"] = "Bei pausierter Aktualisierung beenden",
                ["exitPausedMessage"] = "Die Aktualisierung ist pausiert. Ihr Fortschritt bleibt erhalten, damit Sie beim nächsten Öffnen von iCC fortfahren können. Möchten Sie beenden?",
                ["pausePendingExitMessage"] = "Die Pause wird noch vorbereitet. Warten Sie, bis die Aktualisierung pausiert ist, bevor Sie das Programm beenden, um Ihren Fortschritt zu erhalten.",
                ["trayOpen"] = "iCC öffnen",
                ["trayExit"] = "Beenden",
                ["chooseDownloadFolderTitle"] = "Download-Ordner auswählen",
                ["exportBackupTitle"] = "iCC-Backup exportieren",
                ["importBackupTitle"] = "iCC-Backup importieren",
                ["backupFilter"] = "iCC-Backup (*.iccbackup)|*.iccbackup",
                ["exportDiagnosticsTitle"] = "iCC-Diagnose exportieren",
                ["diagnosticsFilter"] = "ZIP-Datei (*.zip)|*.zip",
                ["profileListFilter"] = "Profilliste (*.txt)|*.txt",
                ["textFileFilter"] = "Textdatei (*.txt)|*.txt",
                ["exportProfileListTitle"] = "Profilliste exportieren",
                ["selectProfileFile"] = "Wähle eine TXT-Profilliste aus.",
                ["invalidProfileExportFormat"] = "Ungültiges Exportformat.",
                ["exitDuringUpdateMessage"] = "Eine Aktualisierung wird ausgeführt.\nBeim Beenden wird die aktuelle Aktualisierung unterbrochen.\nMöchten Sie wirklich beenden?",
                ["exitDuringUpdateTitle"] = "Während der Aktualisierung beenden",
                ["forceExitMessage"] = "Die Aktualisierung hat nicht auf den Stoppbefehl reagiert.\nMöchten Sie das Beenden erzwingen?\n\nDie aktuelle Aktualisierung kann unvollständig bleiben und wird beim nächsten Lauf erneut geprüft.",
                ["forceExitTitle"] = "Beenden erzwingen",
                ["stopBeforeExitFailed"] = "Die Aktualisierung konnte nicht sicher beendet werden. iCC bleibt geöffnet.",
                ["exitConfirmTitle"] = "iCC beenden",
                ["exitConfirmMessage"] = "Die Aktualisierung ist pausiert, der Fortschritt bleibt erhalten.\nMöchten Sie iCC beenden?",
                ["trayPauseBeforeExit"] = "Die Aktualisierung wird pausiert. iCC kann beendet werden, sobald die Pause abgeschlossen ist.",
                ["importFailureSession"] = "Sitzungsproblem",
                ["importFailureItems"] = "Fehlgeschlagene Elemente"
            },
            ["fr"] = new Dictionary<string, string>(StringComparer.Ordinal)
            {
                ["exitPausedTitle"] = "Quitter avec la mise à jour en pause",
                ["exitPausedMessage"] = "La mise à jour est en pause. Votre progression sera conservée pour continuer à la prochaine ouverture d’iCC. Voulez-vous quitter ?",
                ["pausePendingExitMessage"] = "La mise en pause est en cours. Attendez que la mise à jour soit en pause avant de quitter pour conserver votre progression.",
                ["trayOpen"] = "Ouvrir iCC",
                ["trayExit"] = "Quitter",
                ["chooseDownloadFolderTitle"] = "Choisir le dossier de téléchargement",
                ["exportBackupTitle"] = "Exporter la sauvegarde iCC",
                ["importBackupTitle"] = "Importer la sauvegarde iCC",
                ["backupFilter"] = "Sauvegarde iCC (*.iccbackup)|*.iccbackup",
                ["exportDiagnosticsTitle"] = "Exporter le diagnostic iCC",
                ["diagnosticsFilter"] = "Fichier ZIP (*.zip)|*.zip",
                ["profileListFilter"] = "Liste des profils (*.txt)|*.txt",
                ["textFileFilter"] = "Fichier texte (*.txt)|*.txt",
                ["exportProfileListTitle"] = "Exporter la liste des profils",
                ["selectProfileFile"] = "Sélectionnez une liste de profils TXT.",
                ["invalidProfileExportFormat"] = "Format d’exportation non valide.",
                ["exitDuringUpdateMessage"] = "Une mise à jour est en cours.\nQuitter interrompra la mise à jour actuelle.\nVoulez-vous vraiment quitter ?",
                ["exitDuringUpdateTitle"] = "Quitter pendant la mise à jour",
                ["forceExitMessage"] = "La mise à jour n'a pas répondu à la commande d'arrêt.\nVoulez-vous forcer la fermeture ?\n\nLa mise à jour actuelle peut rester incomplète et sera vérifiée à nouveau lors de la prochaine exécution.",
                ["forceExitTitle"] = "Forcer la fermeture",
                ["stopBeforeExitFailed"] = "La mise à jour n'a pas pu être arrêtée en toute sécurité. iCC restera ouvert.",
                ["exitConfirmTitle"] = "Quitter iCC",
                ["exitConfirmMessage"] = "La mise à jour est en pause et la progression sera conservée.\nVoulez-vous quitter iCC ?",
                ["trayPauseBeforeExit"] = "La mise à jour est en cours de mise en pause. Vous pourrez fermer iCC une fois la pause terminée.",
                ["importFailureSession"] = "Problème de session",
                ["importFailureItems"] = "Éléments en échec"
            },
            ["it"] = new Dictionary<string, string>(StringComparer.Ordinal)
            {
                ["exitPausedTitle"] = "Esci con aggiornamento in pausa",
                ["exitPausedMessage"] = "L’aggiornamento è in pausa. I progressi saranno conservati per continuare quando riaprirai iCC. Vuoi uscire?",
                ["pausePendingExitMessage"] = "La pausa è ancora in corso di completamento. Attendi che l’aggiornamento sia in pausa prima di uscire per conservare i progressi.",
                ["trayOpen"] = "Apri iCC",
                ["trayExit"] = "Esci",
                ["chooseDownloadFolderTitle"] = "Scegli cartella download",
                ["exportBackupTitle"] = "Esporta backup iCC",
                ["importBackupTitle"] = "Importa backup iCC",
                ["backupFilter"] = "Backup iCC (*.iccbackup)|*.iccbackup",
                ["exportDiagnosticsTitle"] = "Esporta diagnostica iCC",
                ["diagnosticsFilter"] = "File ZIP (*.zip)|*.zip",
                ["profileListFilter"] = "Elenco profili (*.txt)|*.txt",
                ["textFileFilter"] = "File di testo (*.txt)|*.txt",
                ["exportProfileListTitle"] = "Esporta elenco profili",
                ["selectProfileFile"] = "Seleziona un elenco di profili TXT.",
                ["invalidProfileExportFormat"] = "Formato di esportazione non valido.",
                ["exitDuringUpdateMessage"] = "È in corso un aggiornamento.\nL'uscita interromperà l'aggiornamento corrente.\nVuoi davvero uscire?",
                ["exitDuringUpdateTitle"] = "Esci durante l'aggiornamento",
                ["forceExitMessage"] = "L'aggiornamento non ha risposto al comando di arresto.\nVuoi forzare l'uscita?\n\nL'aggiornamento corrente potrebbe rimanere incompleto e verrà verificato di nuovo alla prossima esecuzione.",
                ["forceExitTitle"] = "Forza uscita",
                ["stopBeforeExitFailed"] = "Non è stato possibile arrestare l'aggiornamento in modo sicuro. iCC rimarrà aperto.",
                ["exitConfirmTitle"] = "Esci da iCC",
                ["exitConfirmMessage"] = "L’aggiornamento è in pausa e i progressi saranno conservati.\nVuoi uscire da iCC?",
                ["trayPauseBeforeExit"] = "L’aggiornamento è in fase di pausa. Potrai chiudere iCC al termine della pausa.",
                ["importFailureSession"] = "Problema di sessione",
                ["importFailureItems"] = "Elementi non riusciti"
            }
        };

    /// <summary>
    /// Returns the text for key in the given language, or the English text when the language or the
    /// key is not found. The language may be null. The key must be present in the en-US table,
    /// otherwise the final indexer throws KeyNotFoundException.
    /// </summary>
    public static string Get(string language, string key)
    {
        // Null becomes string.Empty before the lookup, and no table is keyed by that value. So
        // null, empty, "en", "de-DE" and "ES" all select en-US; for example, "de-DE" gets English
        // text rather than German.
        var culture = Values.ContainsKey(language ?? string.Empty) ? language : "en-US";
        // Second fallback, for a key that the chosen table lacks. Traced example: Get("fr",
        // "chooseStandaloneDownloadFolderTitle") finds no entry in the fr table and returns en-US
        // "Choose standalone downloads folder"; Get("fr", "trayExit") returns "Quitter".
        return Values[culture].TryGetValue(key, out var value) ? value : Values["en-US"][key];
    }
}
