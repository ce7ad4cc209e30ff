/*
 * Returns donation types, read through SystemDataController or, when App.UseTestData is set at
 * call time, generated as ten test entries. Each entry i gets ID i, descriptions that embed i, and
 * a create date i years back, so entry 1 is one year old and entry 10 is ten years old. The shared
 * instance is made lazily on first use of Instance.
 */
using WelnoVo.Common.Controllers;
using WelnoVo.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WelnoVo.Repository
{
    public class DonationTypeRepo : IAmAnAwesomeRepo<DonationTypeModel>
    {
        #region Singleton

        static Lazy<DonationTypeRepo> myInstance = new Lazy<DonationTypeRepo>(() =>
                                                                                          new DonationTypeRepo());

        public static DonationTypeRepo Instance
        {
            get
            {
                return myInstance.Value;
            }
        }

        #endregion Singleton


        #region Constructor

        #endregion Constructor

        #region Methods
        public async Task<List<DonationTypeModel>> GetAllAsync()
        {
            if (App.UseTestData)
                return await GetAllTestAsync();
            else
                return await SystemDataController.Instance.GetAllDonationTypesAsync().ConfigureAwait(false);
        }

        private async Task<List<DonationTypeModel>> GetAllTestAsync()
        {
            return await Task.Factory.StartNew(() =>
            {
                var theDonationTypes = new List<DonationTypeModel>();

                // The loop is inclusive and runs ten times. Because CreateDate steps back by i
                // years, the list runs from newest to oldest, and its order matches ascending ID.
                for (int i = 1; i <= 10; i++)
                {
                    theDonationTypes.Add
                    (
                        new DonationTypeModel
                        {
                            DonationTypeID = i,
                            Description    = $"TestDonationType{i}",
                            SubDescription = $"TestSubDescription{i}",
                            CreateDate     = DateTime.Now.AddYears(-i)
                        }
                    );
                }

                return theDonationTypes;
            });
        }

        #endregion Methods
    }
}
