/*
 * Keeps one SettingsStore per full file path, created on first request by For and cached in a
 * dictionary guarded by a lock. Each new store's Notice event is wired to Relay, which logs the
 * text and raises it again from this object, so listeners subscribe once here instead of on each
 * store. All, ReloadAll and PendingNotices work on a copy of the cached stores taken under the
 * lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TalnoTo.CommonCode;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalnoTo.App.Modules
{
    /// <summary>설정 저장소 묶음 — 파일 경로마다 저장소 하나를 두고 돌려줍니다.</summary>
    public class SettingsStores
    {
        public SettingsStores()
        {
        }

        /// <summary>모든 저장소를 다시 읽습니다.</summary>
        public void ReloadAll()
        {
            // Reload runs outside the lock, because All hands back a copied list.
            foreach (var store in All) store.Reload();
        }

        /// <summary>저장소들이 남긴 알림 문장.</summary>
        public IReadOnlyList<string> PendingNotices
        {
            // Stores whose LastNotice is null are skipped, and the result is a new list each time
            // it is read.
            get { return All.Where(b => b.LastNotice != null).Select(b => b.LastNotice).ToList(); }
        }

        private readonly object _gate = new object();
        /// <summary>
        /// Keys are full paths compared case-insensitively, so "C:\a\s.json" and "c:\A\S.json"
        /// share one store.
        /// </summary>
        private readonly Dictionary<string, SettingsStore> _byPath = new Dictionary<string, SettingsStore>(StringComparer.OrdinalIgnoreCase);

        /// <summary>저장소가 알린 문장을 전달합니다(로그에도 남깁니다).</summary>
        public event EventHandler<string> Notice;

        /// <summary>경로의 저장소를 돌려줍니다(없으면 만듭니다).</summary>
        public SettingsStore For(string path)
        {
            // GetFullPath makes relative and absolute spellings of the same file map to one key;
            // it throws for a null or invalid path before the lock is taken.
            var key = Path.GetFullPath(path);
            lock (_gate)
            {
                SettingsStore store;
                if (!_byPath.TryGetValue(key, out store))
                {
                    store = new SettingsStore(key);
                    // Relay is attached before the store is cached, so it sees every later notice;
                    // a notice already left by the constructor is logged on the next line.
                    store.Notice += Relay;
                    if (store.LastNotice != null) AppLog.Warn("설치", store.LastNotice);
                    _byPath[key] = store;
                }
                return store;
            }
        }

        /// <summary>지금까지 만든 모든 저장소.</summary>
        public IReadOnlyList<SettingsStore> All { get { lock (_gate) return _byPath.Values.ToList(); } }

        // 저장소의 알림을 로그에 남기고 그대로 전달합니다.
        private void Relay(object sender, string text)
        {
            AppLog.Warn("설치", text);
            // Copying the handler to a local keeps the null check and the call on the same
            // delegate even if a listener unsubscribes in between.
            var h = Notice;
            if (h != null) h(this, text);
        }
    }
}
