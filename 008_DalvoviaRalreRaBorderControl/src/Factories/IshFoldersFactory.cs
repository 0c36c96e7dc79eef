/*
 * Turns folder information into an IshFolders collection, keeping one entry per card id. An empty
 * FolderInformationSet returns an empty collection at once. Otherwise its folder values go through
 * the enumerable overload, which times the loop with the shared log service.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.Components.FolderObjects;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Logging;
using Dalvovia.Utilities.Logging.Tokens;

namespace Dalvovia.RalreRa.BorderControl.Factories
{
  public static class IshFoldersFactory
  {
    private static readonly ILogService _logService = LogService.Create();

    public static IshFolders Generate(FolderInformationSet informationSet)
    {
      if (informationSet.IsEmpty())
        return new IshFolders();

      return Generate(informationSet.Folders.Values);
    }

    public static IshFolders Generate(IEnumerable<Folder> folders)
    {
      TimerToken logToken = _logService.TimerBegin("");
      IshFolders ishFolders = new IshFolders();
      foreach (var folder in folders)
      {
        // A folder whose CardId is already contained is skipped, so the first folder met for a
        // card id is kept.
        if (!ishFolders.Contains(folder.CardId))
          ishFolders.Add(new IshFolder(folder));
      }
      _logService.TimerEnd(logToken);
      return ishFolders;
    }
  }
}
