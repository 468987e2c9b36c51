// Stand-in for the SimpleFileBrowser asset: its dialogs are not drawn; each answers with the input
// script's next `pick PATH…` or `cancel` line (FileBrowser.QueueAnswer), on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SimpleFileBrowser
{
    public class FileBrowser : MonoBehaviour
    {
        public enum PickMode { Files, Folders, FilesAndFolders }
        public class Filter
        {
            public readonly string name;
            public readonly HashSet<string> extensions;
            public Filter(string name, params string[] extensions) { this.name = name; this.extensions = new HashSet<string>(extensions); }
        }
        public delegate void OnSuccess(string[] paths);
        public delegate void OnCancel();

        static readonly Queue<string[]> answers = new Queue<string[]>();
        static readonly List<Filter> filters = new List<Filter>();
        static string default_filter;
        public static bool IsOpen { get; private set; }
        public static bool Success { get; private set; }
        public static string[] Result { get; private set; }

        /// <summary>The input script's answer for the next dialog: paths, or null to cancel.</summary>
        public static void QueueAnswer(string[] paths) => answers.Enqueue(paths);

        /// <summary>
        /// showAllFilesFilter is ignored here, and the kept filters never limit an answer.
        /// </summary>
        public static bool SetFilters(bool showAllFilesFilter, params Filter[] filters)
        {
            FileBrowser.filters.Clear();
            FileBrowser.filters.AddRange(filters);
            return true;
        }
        public static bool SetDefaultFilter(string filter) { default_filter = filter; return true; }

        /// <summary>
        /// Only the title is used in this stub; pick mode, multi-selection, initial path and button
        /// texts are ignored, unlike SimpleFileBrowser, which shapes its dialog by them.
        /// </summary>
        public static bool ShowLoadDialog(OnSuccess onSuccess, OnCancel onCancel, PickMode pickMode, bool allowMultiSelection = false,
            string initialPath = null, string initialFilename = null, string title = "Load", string loadButtonText = "Select", string folderText = "")
            => Show(onSuccess, onCancel, title);
        public static bool ShowSaveDialog(OnSuccess onSuccess, OnCancel onCancel, PickMode pickMode, bool allowMultiSelection = false,
            string initialPath = null, string initialFilename = null, string title = "Save", string saveButtonText = "Save")
            => Show(onSuccess, onCancel, title);

        static bool Show(OnSuccess onSuccess, OnCancel onCancel, string title)
        {
            if (IsOpen) return false;
            IsOpen = true;
            Debug.Log("file dialog: " + title);
            string[] answer = answers.Count > 0 ? answers.Dequeue() : null;
            GameObject host = new GameObject("FileBrowser");
            host.AddComponent<FileBrowser>().answer = () =>
            {
                IsOpen = false;
                Success = answer != null;
                Result = answer;
                if (answer != null) onSuccess?.Invoke(answer); else onCancel?.Invoke();
                Destroy(host);
            };
            return true;
        }

        Action answer;
        void Update() { Action a = answer; answer = null; a?.Invoke(); }
    }
}
