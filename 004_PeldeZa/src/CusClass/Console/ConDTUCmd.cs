using System;
using PeldeZa.CusClass.TransManager.DataStruct;

namespace PeldeZa.CusClass.Console
{
}
