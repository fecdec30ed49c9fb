/*
 * Picks installer prompt texts by the language of the running Windows installation. The locale
 * code is read once through WMI and cached, and each message property then switches on that code's
 * last two characters. A few locales sharing the "04" ending get a second text, and any unlisted
 * ending falls back to English. The three message properties use the same branching, so a language
 * added to one must be added to all three to keep the prompts in one language.
 */
using System;
using System.Management;

namespace Presetup
{
    /// <summary>
    /// Holds only static members, so one cached locale serves every message read in the process.
    /// </summary>
    class Localization
    {
        /// <summary>
        /// Returns the operating system's locale code in upper case, querying WMI on the first read
        /// and serving the cached field afterwards.
        /// </summary>
        public static string Locale
        {
            get
            {
                // The cache is filled lazily; if the query yields no instance, the field stays
                // null and each later read queries again.
                if (string.IsNullOrEmpty(locale))
                {
                    // Win32_OperatingSystem is queried without a scope, so the default local WMI
                    // namespace is used.
                    ManagementClass mc = new System.Management.ManagementClass("Win32_OperatingSystem");
                    foreach (ManagementObject mo in mc.GetInstances())
                    {
                        // Upper-casing makes hex letters in the code match the upper-case case
                        // labels, so a code ending in "0a" still selects the "0A" branch.
                        locale = ((string)mo.GetPropertyValue("Locale")).ToUpper();
                        // Only the first instance returned is used, since one locale value is
                        // enough for the messages.
                        break;
                    }
                }

                return locale;
            }
        }
        /// <summary>
        /// Backing cache for Locale; it stays null or empty until a query succeeds and is never
        /// reset afterwards.
        /// </summary>
        private static string locale;

        /// <summary>
        /// Text shown when the user declines to remove the existing version; it tells them the
        /// installation cannot go on and may be run again later.
        /// </summary>
        public static string UserCancelMessage
        {
            get
            {
                // The case is chosen from the last two characters of the locale code, so every
                // code with the same ending shares a message. For example, "0407" gives
                // Substring(2) = "07" and returns the German text, while "0409" ends in "09",
                // matches no case, and gets the English default.
                switch (Locale.Substring(Locale.Length - 2))
                {
                    case "04":
                        // Within the "04" ending, only "0004", "0804" and "1004" reach the second
                        // Chinese text; every other code with that ending gets the first. Tracing
                        // "0804": the equality check succeeds, the condition is false, and the
                        // method returns the text on the next return. Tracing "0404": none of the
                        // three matches, so the first text is returned.
                        if (!"0004".Equals(Locale) && !"0804".Equals(Locale) && !"1004".Equals(Locale))
                        {
                            return "您已選擇不要解除安裝現有的版本。因此無法繼續進行安裝。您可稍後再次執行安裝。";
                        }
                        // Reached only for the three locale codes excluded by the condition above.
                        return "已选择不卸载现有版本。无法继续安装。可稍候再运行该安装。";

                    case "06":
                        return "Du har valgt ikke at slette den eksisterende version. Installationen kan ikke fortsætte. Du kan udføre installationen igen på et senere tidspunkt.";

                    case "07":
                        return "Sie haben sich gegen die Deinstallation der vorhandenen Version entschieden. Diese Installation kann nicht fortgesetzt werden. Sie können diese Installation zu einem späteren Zeitpunkt erneut durchführen.";

                    case "0A":
                        return "Ha elegido no desinstalar la versión existente. La instalación no puede continuar. Puede ejecutar de nuevo esta instalación más tarde.";

                    case "0B":
                        return "Olet päättänyt olla poistamatta järjestelmässä olevan version asennusta. Tätä asennuskäsittelyä ei voi jatkaa. Voit ajaa tämän asennuksen myöhemmin uudelleen.";

                    case "0C":
                        return "Vous avez choisi de ne pas désinstaller la version existante. Cette installation ne peut pas continuer. Vous pourrez relancer cette opération ultérieurement.";

                    case "10":
                        return "E' stato scelto di non disinstallare la versione esistente. Questa installazione non può continuare. Sarà possibile eseguire nuovamente quest'installazione in seguito.";

                    case "11":
                        return "既存バージョンのアンインストールを選択しませんでした。このインストールは継続できません。インストールは後で再実行できます。";

                    case "12":
                        return "기존 버전을 설치 제거하지 않습니다. 설치를 계속할 수 없습니다. 나중에 다시 설치할 수 있습니다.";

                    case "13":
                        return "U hebt opgegeven dat u de bestaande versie niet wilt verwijderen. Deze installatie kan niet worden voortgezet. U kunt deze installatie op een later tijdstip opnieuw starten.";

                    case "14":
                        return "Du har valgt ikke å avinstallere den eksisterende versjonen. Denne installeringen kan ikke fortsette. Du kan kjøre denne installeringen på et senere tidspunkt.";

                    case "16":
                        return "Você optou por não desinstalar a versão existente. Não é possível continuar a instalação. Esta instalação poderá ser executada novamente mais tarde.";

                    case "1D":
                        return "Du har valt att inte avinstallera den befintliga versionen. Därför kan den här installationen inte fortsätta. Du kan köra den här installationen igen vid ett senare tillfälle.";

                    // Any ending not listed, including codes the switch was never written for,
                    // falls back to English rather than failing.
                    default:
                        return "You have chosen not to uninstall the existing version. This installation cannot continue. You can run this installation again at a later time.";
                }
            }
        }

        /// <summary>
        /// Text shown after removing the existing version fails; it ends with a question, so the
        /// caller is expected to offer a choice to go on or cancel.
        /// </summary>
        public static string UninstallFailedMessage
        {
            get
            {
                // Same last-two-character selection as UserCancelMessage, so a locale gets its
                // three messages in one language as long as the case lists stay aligned.
                switch (Locale.Substring(Locale.Length - 2))
                {
                    case "04":
                        // Splits the "04" ending between the two Chinese texts exactly as in
                        // UserCancelMessage; the three codes must match that list or the prompts
                        // for one locale would mix scripts.
                        if (!"0004".Equals(Locale) && !"0804".Equals(Locale) && !"1004".Equals(Locale))
                        {
                            return "解除安裝現有的版本時發生錯誤。繼續進行安裝可能會產生非預期的結果。您可以取消安裝並嘗試手動移除現有的版本。您要繼續進行安裝嗎？";
                        }
                        return "卸载现有版本时出错。继续安装可能会产生意外的结果。可取消安装并尝试手动卸载现有版本。确定要继续安装吗？";

                    case "06":
                        return "Der er opstået en fejl i forbindelse med sletning af den eksisterende version. Hvis du fortsætter med installationen, kan det medføre uventede resultater. Du kan annullere denne installation og forsøge at fjerne den eksisterende version manuelt. Vil du fortsætte med installationen?";

                    case "07":
                        return "Beim Deinstallieren der vorhandenen Version ist ein Fehler aufgetreten. Wenn Sie mit der Installation fortfahren, kann es zu unerwarteten Ergebnissen kommen. Sie können diese Installation abbrechen und versuchen, die vorhandene Version manuell zu entfernen. Soll die Installation fortgesetzt werden?";

                    case "0A":
                        return "Se ha producido un error al desinstalar la versión existente. Si se procede con la instalación podrían producirse resultados inesperados. Puede cancelar esta instalación e intentar eliminar a mano la versión existente. ¿Desea proceder con la instalación?";

                    case "0B":
                        return "On ilmennyt virhe poistettaessa aiemmin asennettua versiota. Asennuksen jatkaminen saattaa aiheuttaa odottamattomia seurauksia. Voit peruuttaa tämän asennuksen ja yrittää poistaa aiemmin asennetun version manuaalisesti. Jatketaanko asennusta?";

                    case "0C":
                        return "Une erreur s'est produite lors de la désinstallation de la version existante. Le fait de poursuivre l'installation peut provoquer des résultats inattendus. Vous pouvez annuler cette installation et tenter de retirer manuellement la version existante. Souhaitez-vous poursuivre l'installation?";

                    case "10":
                        return "Si è verificato un errore durante la disinstallazione della versione esistente. Se si procede con l'installazione si possono avere dei risultati non previsti. E' possibile annullare questa installazione e tentare di rimuovere manualmente la versione esistente. Si desidera procedere con l'installazione?";

                    case "11":
                        return "既存バージョンのアンインストール中にエラーが発生しました。インストールを続行すると、予期しない結果が生じる可能性があります。このインストールを取り消して、既存バージョンの手動削除を試みることができます。インストールを続行しますか?";

                    case "12":
                        return "기존 버전을 설치 제거하는 중 오류가 발생했습니다. 설치를 계속 진행하면 예상치 못한 결과가 발생할 수 있습니다. 이 설치를 취소하고 기존 버전을 수동으로 제거할 수 있습니다. 설치를 계속하시겠습니까?";

                    case "13":
                        return "Fout bij het verwijderen van de bestaande versie. Als u de installatie voortzet, kan dat leiden tot onvoorspelbare problemen. U kunt deze installatie annuleren en proberen om de bestaande versie handmatig te wissen. Wilt u de installatie voortzetten?";

                    case "14":
                        return "Det oppstod en feil ved avinstallering av den eksisterende versjonen. Hvis du fortsetter med installeringen, kan det gi uventede resultater. Du kan avbryte denne installeringen og prøve å fjerne den eksisterende versjonen manuelt. Vil du fortsette med installeringen?";

                    case "16":
                        return "Ocorreu um erro ao desinstalar a versão existente. Continuar a instalação pode produzir resultados inesperados. Você pode cancelar essa instalação e tentar remover a versão existente manualmente. Deseja continuar com a instalação?";

                    case "1D":
                        return "Ett fel inträffade under avinstallationen av den befintliga versionen. Om du fortsätter installationen kan det ge oförutsedda resultat. Du kan avbryta installationen och försöka att ta bort den befintliga versionen manuellt. Vill du fortsätta installationen?";

                    default:
                        // English fallback for every ending with no case of its own.
                        return "An error occurred while uninstalling the existing version. Proceeding with the installation may produce unexpected results. You can cancel this installation and attempt to remove the existing version manually. Do you want to proceed with the installation?";
                }
            }
        }

        /// <summary>
        /// Text shown when an installed version is detected; it asks whether to uninstall it before
        /// going on, so the reply decides whether UninstallFailedMessage or UserCancelMessage may
        /// follow.
        /// </summary>
        public static string UninstallMessage
        {
            get
            {
                // Re-reads Locale on each access, but after the first successful query this is
                // only a cached field read followed by a substring.
                switch (Locale.Substring(Locale.Length - 2))
                {
                    case "04":
                        // The same three codes as in the other two properties pick the second
                        // Chinese text here; all others ending in "04" get the first.
                        if (!"0004".Equals(Locale) && !"0804".Equals(Locale) && !"1004".Equals(Locale))
                        {
                            return "在您的系統上偵測到 ZalneRia Update Retriever 。若要繼續進行安裝，必須先解除安裝現有的版本。您要解除安裝現有的版本嗎？";
                        }
                        return "在系统中检测到某个版本的 ZalneRia Update Retriever。要继续安装，必须卸载现有版本。要卸载现有版本吗？";

                    case "06":
                        return "Der er fundet en version af ZalneRia Update Retriever på systemet. Den eksisterende version skal slettes, før du kan fortsætte med denne installation. Vil du slette den eksisterende version?";

                    case "07":
                        return "Eine Version von ZalneRia Update Retriever wurde auf Ihrem System erkannt. Damit diese Installation fortgesetzt werden kann, muss die vorhandene Version deinstalliert werden. Möchten Sie die vorhandene Version deinstallieren?";

                    case "0A":
                        return "Se ha detectado en el sistema una versión de ZalneRia Update Retriever. Para poder continuar con esta instalación es necesario desinstalar la versión existente. ¿Desea desinstalar la versión existente?";

                    case "0B":
                        return "Ohjelma on havainnut järjestelmässä ZalneRia Update Retriever -ohjelman version. Tämän asennuksen jatkamisen edellytyksenä on, että järjestelmässä olevan version asennus on poistettu. Poistetaanko järjestelmässä olevan version asennus?";

                    case "0C":
                        return "Une version de ZalneRia Update Retriever a été détectée sur votre système. Vous devez désinstaller la version existante pour que cette installation puisse continuer. Souhaitez-vous désinstaller la version existante?";

                    case "10":
                        return "E' stata rilevata una versione di ZalneRia Update Retriever sul sistema. Per poter continuare l'installazione è necessario disinstallare la versione esistente. Si desidera disinstallare la versione esistente?";

                    case "11":
                        // Each returned string names the product inline, so renaming it means
                        // editing every case in this property.
                        return "ご使用のシステム上で、ZalneRia Update Retrieverの既存のバージョンが検出されました。インストールを継続するには、既存バージョンをアンインストールする必要があります。既存のバージョンをアンインストールしますか？";

                    case "12":
                        return "ZalneRia Update Retriever 버전이 시스템에서 발견되었습니다. 설치를 계속하려면 기존 버전을 설치 제거해야 합니다. 기존 버전을 설치 제거하시겠습니까?";

                    case "13":
                        return "Er is op uw systeem een versie van ZalneRia Update Retriever aangetroffen. Deze installatie kan pas worden voortgezet nadat de bestaande versie is verwijderd. Wilt u de bestaande versie verwijderen?";

                    case "14":
                        return "Det er oppdaget en versjon av ZalneRia Update Retriever på systemet ditt. For at denne installeringen skal kunne fortsette, må den eksisterende versjonen avinstalleres. Vil du avinstallere den eksisterende versjonen?";

                    case "16":
                        return "Uma versão do ZalneRia Update Retriever foi detectada em seu sistema. Para que esta instalação continue, a versão existente deve ser desinstalada. Deseja desinstalar a versão existente?";

                    case "1D":
                        return "En version av ZalneRia Update Retriever upptäcktes på datorn. Den befintliga versionen måste avinstalleras innan den här installationen kan fortsätta. Vill du avinstallera den befintliga versionen?";

                    // English fallback, used whenever the locale ending has no case above.
                    default:
                        return "A version of ZalneRia Update Retriever has been detected on your system. For this installation to continue the existing version must be uninstalled. Would you like to uninstall the existing version?";
                }
            }
        }

    }
}
