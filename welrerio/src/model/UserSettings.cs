/*
 * Per-user flags: whether the tutorial has been seen and whether this is a developer user.
 */
using System;

namespace welrerio.model {

    [Serializable]
    public class UserSettings {

        public bool HasSeenTutorial;
        public bool IsDevUser;
    }
}
