/*
 * Login modes: a single repeat request or several.
 */
namespace welrerio.Enums {

    public enum LoginMode {
        Single,
        Several
    }
}
