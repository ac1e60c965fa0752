/*
 * Declares payloads for two PlayStream events, a developer logging in and a developer registering,
 * with identical fields: PlayFab ID, email, authentication provider and its ID, and location.
 */
using PlayFab.Internal;
using PlayFab.ClientModels;

namespace PlayFab.PlayStreamModels
{
    public class DeveloperLoggedInEventData : PlayStreamEventBase
    {
        public string PlayFabId;
        public string Email;
        /// <summary>
        /// Nullable, so an event can carry no provider.
        /// </summary>
        public AuthenticationProvider? AuthenticationProvider;
        public string AuthenticationProviderId;
        public EventLocation Location;
    }

    public class DeveloperRegisteredEventData : PlayStreamEventBase
    {
        public string PlayFabId;
        public string Email;
        public AuthenticationProvider? AuthenticationProvider;
        public string AuthenticationProviderId;
        public EventLocation Location;
    }
}
