/*
 * Sort columns for the package view: none, filename, description, size, modified.
 */
namespace Mirilix.Windows.View.PackageView {
  public enum FAColumnSort { none, filename, description, size, modified };
}
