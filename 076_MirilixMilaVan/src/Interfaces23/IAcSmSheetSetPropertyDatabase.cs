namespace Mirilix.MilaVan.Interfaces23
{
}
