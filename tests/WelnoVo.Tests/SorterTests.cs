/*
 * Checks each report column sorter against the order attribute it reads. The theory data pairs
 * each sorter with a model type and a function that returns a property's order value, or null when
 * the property has none. Sorting the model's properties must put those without an order first and
 * the rest in rising order, and a property compared with itself must give 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using WelnoVo.Common.CustomAttributes;
using WelnoVo.Common.Sorters;
using WelnoVo.Model;
using Xunit;

namespace WelnoVo.Tests
{
    public class SorterTests
    {
        public static TheoryData<IComparer<PropertyInfo>, Type, Func<PropertyInfo, int?>> ReportSorters => new TheoryData<IComparer<PropertyInfo>, Type, Func<PropertyInfo, int?>>
        {
            { new CustomSort<PropertyInfo>(), typeof(ClientModelExtended), p => p.GetCustomAttribute<SortOrder>()?.Value },
            { new CustomSortAdvanced<PropertyInfo, VolunteerModel>(), typeof(VolunteerModel), p => p.GetCustomAttributes<SortOrderAdvanced>().FirstOrDefault(x => x.GetType() == typeof(SortOrderAdvanced) && x.Type == typeof(VolunteerModel))?.Value },
            { new CustomSortCheckIns<PropertyInfo>(), typeof(ClientCheckedInModel), p => p.GetCustomAttribute<CheckInSortOrder>()?.Value },
            { new CustomSortClientNotes<PropertyInfo>(), typeof(ClientNoteModel), p => p.GetCustomAttribute<ClientNoteSortOrder>()?.Value },
            { new CustomSortDonorDonations<PropertyInfo>(), typeof(DonorDonationModel), p => p.GetCustomAttribute<DonorDonationSortOrder>()?.Value }
        };

        [Theory]
        [MemberData(nameof(ReportSorters))]
        public void SorterPutsTheColumnsWithoutAnOrderFirstAndTheRestByTheirOrder(IComparer<PropertyInfo> theSorter, Type theModel, Func<PropertyInfo, int?> theOrderOf)
        {
            // Properties whose type cannot be loaded here are left out before sorting.
            var theColumns = theModel.GetProperties().Where(HasNoWindowsType).ToList();
            // First throws if no property lacks an order, so each model is expected to have at
            // least one.
            var theUnordered = theColumns.First(x => theOrderOf(x) == null);

            theColumns.Sort(theSorter);

            // A missing order counts as int.MinValue, so unordered properties must come first for
            // the list to equal its own sorted copy.
            var theOrders = theColumns.Select(x => theOrderOf(x) ?? int.MinValue).ToList();
            Assert.Equal(theOrders.OrderBy(x => x), theOrders);
            Assert.Equal(0, theSorter.Compare(theUnordered, theUnordered));
        }

        // A column of a WPF type (a Brush) cannot be read here
        private static bool HasNoWindowsType(PropertyInfo theProperty)
        {
            // Reading PropertyType loads the type's assembly; a FileNotFoundException means that
            // assembly is not present here.
            try { return theProperty.PropertyType != null; }
            catch (System.IO.FileNotFoundException) { return false; }
        }
    }
}
