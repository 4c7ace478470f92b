// Stand-in for AbRegistration (the maker's licence and trial check, not served),
// written from the program's calls. Stand-in for the licence check: it always
// refuses, so the program runs as the basic edition. No key, no bypass.
using AbCommons.Models;

namespace AbRegistration.Model.Api
{
    public static class RegistrationApi
    {
        // Always reports the trial as over: there is no licence server to ask.
        public static bool HasProgramExpired(AppInformation info, int trialDays, bool something)
        {
            return true;
        }

        // Always reports no days left.
        public static int GetDaysUntilProgramExpires(AppInformation info, int trialDays, bool something)
        {
            return 0;
        }
    }
}
