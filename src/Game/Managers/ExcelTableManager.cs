/*
 * Loads each table's text asset and feeds the text to Tool's table store, returning one promise
 * that settles when the collected loads do.
 */
using System.Collections.Generic;
using RENRINO.Core.Promise;
using RENRINO.Unity.FrameWork;
using ExcelTable;
using UnityEngine;

namespace Game.Managers
{
    public class ExcelTableManager 
    {
        public Promise Load()
        {
            List<Promise> promiseList = new List<Promise>();
            // promiseList is read when Promise.All is called, so only loads this callback starts
            // before then are awaited.
            Tool.InitData(async (tableName, onLoadFinish) =>
            {
                Promise p = FrameWork.LoadMgr.Load<TextAsset>(tableName).Then(textAsset =>
                {
                    onLoadFinish.Invoke(textAsset.text);
                });
                promiseList.Add(p);
            });
            return Promise.All(promiseList.ToArray());
        }
    }
}
