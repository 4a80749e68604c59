/*
 * Queues incoming protocol messages with their handlers and later replays them in arrival order,
 * then empties the queue.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

public class UnionCompetitionModelPtlDataCache
{
    private struct UnionCompetitionModelPtlDataCacheItem
    {
        public IExtensible msg;
        public Action<IExtensible> handler;
        
        /// <summary>
        /// Does nothing unless both the message and the handler are set.
        /// </summary>
        public void Callback()
        {
            if (msg != null && handler != null)
            {
                handler(msg);
            }
        }

        public void Dispose()
        {
            msg = null;
            handler = null;
        }
    }
    
    private List<UnionCompetitionModelPtlDataCacheItem> _listPtlCache;

    public UnionCompetitionModelPtlDataCache()
    {
        _listPtlCache = new List<UnionCompetitionModelPtlDataCacheItem>();
    }

    public void AddPtlToCache(IExtensible msg, Action<IExtensible> handler)
    {
        _listPtlCache.Add(new UnionCompetitionModelPtlDataCacheItem()
        {
            msg = msg,
            handler = handler
        });
    }

    /// <summary>
    /// Count is read on every pass, so items queued by a handler during replay run in the same call
    /// before the list is cleared.
    /// </summary>
    public void DoCallbackHandlerAndClear()
    {
        for (int i = 0; i < _listPtlCache.Count; i++)
        {
            var item = _listPtlCache[i];
            item.Callback();
            _listPtlCache[i].Dispose();
        }
        _listPtlCache.Clear();
    }

    /// <summary>
    /// Drops the list itself, so the cache must not be used after this call.
    /// </summary>
    public void Dispose()
    {
        if (_listPtlCache != null)
        {
            for (int i = 0; i < _listPtlCache.Count; i++)
            {
                _listPtlCache[i].Dispose();
            }
            _listPtlCache.Clear();
            _listPtlCache = null;
        }
    }

}
