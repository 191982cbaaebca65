/*
 * Kinds of account a chat session can authenticate as.
 */
namespace welrerio.ChatData {

    public enum AuthMode {
        UserAccount,
        SecurityAccount,
        Patient
    }
}
