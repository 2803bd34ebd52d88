/*
 * Declares saving a list of SourceInfo but reading back a single SourceInfo.
 */
using System.Collections.Generic;
using Model;
using static EW.Errors;

namespace DAL
{
    public interface ISourceInfoRepository
    {
        ERROR SaveSourceInfo(List<SourceInfo> sourceInfo);
        SourceInfo GetSourceInfo();
    }
}
