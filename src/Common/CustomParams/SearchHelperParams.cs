/*
 * Holds the input of a generic search over ItemsToSearch: a search key and text, an optional date
 * range and two paid-worker flags.
 */
using System;
using System.Collections.Generic;

namespace WelnoVo.Common.CustomParams {
    public class SearchHelperParams<T> {
        public string SearchKey { get; set; }

        public string SearchText { get; set; }

        public List<T> ItemsToSearch { get; set; }

        public string DateRangFilterCategory { get; set; }

        public DateTime? FromDate { get; set; }

        public DateTime? ToDate { get; set; }

        public bool FilterByIsPaidWorkerYes { get; set; }

        public bool FilterByIsPaidWorkerNo { get; set; }
    }
}
