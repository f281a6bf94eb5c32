namespace PeldeZa.CusClass
{
}
