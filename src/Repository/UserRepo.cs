/*
 * Provides every user through a lazily created singleton. When App.UseTestData is set, GetAllAsync
 * returns 25 generated users. Otherwise it awaits SystemDataController with ConfigureAwait(false),
 * so the continuation does not return to the caller's context.
 */
using WelnoVo.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WelnoVo.Repository
{
    public class UserRepo : IAmAnAwesomeRepo<UserModel>
    {
        private static readonly Lazy<UserRepo> myInstance = new Lazy<UserRepo>(() =>
        {
            return new UserRepo();
        });

        public static UserRepo Instance
        {
            get
            {
                return myInstance.Value;
            }
        }

        public async Task<List<UserModel>> GetAllAsync()
        {
            if (App.UseTestData)
            {
                return await GetAllTestAsync();
            }
            else
            {
                return await Common.Controllers.SystemDataController.Instance.GetAllUsersAsync().ConfigureAwait(continueOnCapturedContext: false);
            }
        }

        private async Task<List<UserModel>> GetAllTestAsync()
        {
            return await Task.Factory.StartNew(() =>
            {
                List<UserModel> theList = new List<UserModel>();

                // Builds users 1 to 25. Each PIN is "12345" with the index appended, so user 3
                // gets "123453" and user 25 gets "1234525", and PIN length varies between six and
                // seven characters.
                for (int i = 1; i <= 25; i++)
                {
                    theList.Add(new UserModel()
                    {
                        UserID = i,
                        Pin = $"12345{i}",
                        FirstName = $"TestFirstName{i}",
                        LastName = $"TestLastName{i}",
                    });
                }

                return theList;
            });
        }
    }
}
