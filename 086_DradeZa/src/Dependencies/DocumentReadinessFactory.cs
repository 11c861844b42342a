namespace DradeZa.Dependencies
{
}
