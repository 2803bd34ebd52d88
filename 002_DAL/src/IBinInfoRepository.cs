/*
 * Declares saving and reading the whole list of BinInfo; saving returns an ERROR code.
 */
using System.Collections.Generic;
using Model;
using static EW.Errors;

namespace DAL
{
    public interface IBinInfoRepository
    {
        ERROR SaveBinInfo(List<BinInfo> binInfo);
        List<BinInfo> GetBinInfo();
    }
}
