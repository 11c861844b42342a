/*
 * Internal enum naming four lock image choices: Unlock, Open, Owner and Both.
 */
namespace Mirilix.Windows.Tools {
  internal enum LockImageEnu {
    Unlock,
    Open,
    Owner,
    Both
  }
}
