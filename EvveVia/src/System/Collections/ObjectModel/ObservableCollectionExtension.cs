/*
 * Builds new ObservableCollection copies that hold a filtered subset or one page of the source,
 * leaving the source unchanged.
 */
using System;
using System.Linq;

namespace System.Collections.ObjectModel
{
    public static class ObservableCollectionExtension
    {
        public static ObservableCollection<T> Filter<T>(this ObservableCollection<T> collection, Predicate<T> filter)
        {
            if (filter == null)
                throw new ArgumentException("The filter must not be null");

            return new ObservableCollection<T>(collection.Where(item => filter(item)).ToArray());
        }

        public static ObservableCollection<T> Paging<T>(this ObservableCollection<T> collection, int pageToMove, out int currentPage, out int totalPages, int pageSize)
        {
            // Ceiling division: 25 items with pageSize 10 gives 2 full pages plus a remainder of
            // 5, so 3 pages. pageSize must be positive, because zero throws DivideByZeroException.
            totalPages = collection.Count() / pageSize;
            totalPages = collection.Count() - (totalPages * pageSize) > 0 ? ++totalPages : totalPages;

            // An empty source gives zero pages, current page 0 and an empty copy.
            if (totalPages == 0)
            {
                currentPage = 0;
                return new ObservableCollection<T>(collection);
            }

            // Clamps the page into 1..totalPages. With 3 pages, pageToMove 0 becomes 1 and 7
            // becomes 3, which skips 20 items and returns the last 5.
            currentPage = pageToMove < 1 ? 1 : pageToMove;
            currentPage = totalPages < currentPage ? totalPages : currentPage;

            return new ObservableCollection<T>(collection.Skip(pageSize * (currentPage -1)).Take(pageSize).ToArray());
        }
    }
}
