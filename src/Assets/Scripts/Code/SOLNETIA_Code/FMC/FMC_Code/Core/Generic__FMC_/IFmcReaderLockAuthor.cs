/*
 * Contract for an owner that locks FMCScreenUIElement readers, answers unlock and subtext-change
 * requests with yes or no, and supplies lock messages.
 */
using UnityEngine;

namespace Code.SOLNETIA_Code.FMC.FMC_Code.Core.Generic__FMC_
{
    public interface IFmcReaderLockAuthor
    {
        void LockReader(FMCScreenUIElement reader);

        FMCScreenUIElement[] GetLockedReaders();

        bool RequestUnlockReader(FMCScreenUIElement reader);

        bool RequestModifyReaderSubtext(FMCScreenUIElement reader, string value);

        string GetUnlockMessage(FMCScreenUIElement reader);

        string GetLockMessage(FMCScreenUIElement reader);

        int GetLockGameTime();
    }
}
