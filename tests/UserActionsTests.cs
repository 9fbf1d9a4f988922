/*
 * Checks UserActionsCollection against the model objects of a fresh Phone, with the network
 * switched off in the constructor and back on in Dispose. The collection gets the phone's user
 * manager, board, configuration and online managers. Its Run, NoRoleToRun and SelectChild events
 * append short texts to a locked list, which the tests compare with expected sequences. RunAction
 * passes list indexes as the view does, not the actions themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Runtime;
using CyraNor;
using Xunit;
using static LanraRio.Tests.TestHelpers;
using Resources = CyraNor.Properties.Resources;

namespace LanraRio.Tests
{
    /// <summary>
    /// UserActionsCollection's rules through the model objects joined as Controller joins them: a user
    /// with no role, a phone without network. Nothing grants a role.
    /// </summary>
    [Collection("Android")]
    public class UserActionsTests : IDisposable
    {
        readonly Configuration configuration;
        readonly Server server;
        readonly UserActionsCollection userActions;
        /// <summary>
        /// Event texts in the order raised; locked because handlers may fire on another thread.
        /// </summary>
        readonly List<string> raised = new List<string>();

        public UserActionsTests()
        {
            // Switched off before the Phone is made, so anything the actions ask of the server
            // finds no connection.
            StandIn.NetworkConnected = false;

            // Only the objects the collection uses are taken from the phone; Dispose does not
            // close it.
            var phone = new Phone(NewFolder());
            configuration = phone.Configuration;
            server = phone.Server;
            userActions = new UserActionsCollection();
            userActions.UserManager = phone.UserManager;
            userActions.Board = phone.Board;
            userActions.Configuration = configuration;
            userActions.OnlineLocationInquirer = phone.OnlineLocationInquirer;
            userActions.OnlineLogManager = phone.OnlineLogManager;

            // Produces texts such as "Run ScanSpeed" or "NoRoleToRun ReadDTC False".
            userActions.Run += a => Raised("Run " + a.Type);
            userActions.NoRoleToRun += (a, verified) => Raised("NoRoleToRun " + a.Type + " " + verified);
            userActions.SelectChild += a => Raised("SelectChild " + a.Type);
        }

        public void Dispose()
        {
            StandIn.NetworkConnected = true;
        }

        void Raised(string text)
        {
            lock (raised)
                raised.Add(text);
        }

        UserAction Top(UserActionType type)
        {
            // Single throws unless the type appears exactly once among the top-level rows.
            return userActions.GetUserActionsList().Single(a => a.Type == type);
        }

        /// <summary>Runs a listed action, or the child of a listed parent, by their indexes as the view gives them.</summary>
        void RunAction(UserActionType type, UserActionType childType = UserActionType.None)
        {
            var list = userActions.GetUserActionsList();
            // A type not in the top list gives -1, which is passed on unchanged; the child index
            // counts within the parent's own children list.
            var index = list.FindIndex(a => a.Type == type);
            if (childType == UserActionType.None)
                userActions.RunAction(index);
            else
                userActions.RunAction(index, userActions.GetChildrenUserActionsList(list[index]).FindIndex(a => a.Type == childType));
        }

        [Fact]
        public void ActionsAreListedUnderTheirSectionsWithRolesAndStatesFromTheModel()
        {
            var list = userActions.GetUserActionsList();
            Assert.Equal(new[] { UserActionType.Activations, UserActionType.LogCAN, UserActionType.Configuration },
                list.Where(a => a.IsParent).Select(a => a.Type).ToArray());
            Assert.All(list, a => Assert.Equal(UserActionType.None, a.ParentType));
            // Each top row counts 1 plus its children, and the total must equal the number of
            // UserActionType values less one.
            Assert.Equal(Enum.GetValues(typeof(UserActionType)).Length - 1,
                list.Sum(a => 1 + userActions.GetChildrenUserActionsList(a).Count));
            Assert.Equal(new[] { UserActionType.LogCANMessages, UserActionType.LogAllCAN250, UserActionType.LogAllCAN500 },
                userActions.GetChildrenUserActionsList(Top(UserActionType.LogCAN)).Select(a => a.Type).ToArray());
            Assert.Equal(7, userActions.GetChildrenUserActionsList(Top(UserActionType.Activations)).Count(a => a.Role == RoleName.Activations && a.RequiresRole));

            Assert.Equal(RoleName.ReadDTC, Top(UserActionType.ReadDTC).Role);
            Assert.True(Top(UserActionType.ReadDTC).RequiresRole);
            Assert.All(userActions.GetChildrenUserActionsList(Top(UserActionType.LogCAN)), a => Assert.Equal(RoleName.LogCAN, a.Role));
            Assert.False(Top(UserActionType.ScanSpeed).RequiresRole);
            Assert.False(Top(UserActionType.Configuration).RequiresRole);

            var settings = userActions.GetChildrenUserActionsList(Top(UserActionType.Configuration));
            Assert.All(settings, a => Assert.False(a.RequiresRole));
            Assert.Equal(new[] { Resources.DecimalSeparatorTypeDot, Resources.AfrUnitType_Lambda, Resources.PressureUnitType_kPa, Resources.TemperatureUnitType_C },
                settings.Take(4).Select(a => a.Subname).ToArray());
            Assert.Equal("A = 0.023478  B = 9", settings[4].Subname);
            Assert.True(Top(UserActionType.ChatNotifications).Switchable && Top(UserActionType.ChatNotifications).On);
            Assert.Equal(Resources.ViewUserActionSwitchableOn, Top(UserActionType.ChatNotifications).Subname);
            Assert.False(Top(UserActionType.ScanSpeed).On);
            Assert.Equal(Resources.ViewUserActionSwitchableOff, Top(UserActionType.ScanSpeed).Subname);
        }

        [Fact]
        public void ConfigurationChangesRaiseChangedAndTheListShowsTheNewState()
        {
            // Changed is counted here, outside the raised list; two configuration changes must
            // give exactly 2.
            var changed = 0;
            userActions.Changed += () => changed++;

            configuration.ChangeAfrUnitType();
            configuration.ChangeAutomaticallyStartOnlineLocation();

            Assert.Equal(2, changed);
            Assert.Equal(Resources.AfrUnitType_AFR,
                userActions.GetChildrenUserActionsList(Top(UserActionType.Configuration)).Single(a => a.Type == UserActionType.AfrUnit).Subname);
            Assert.False(Top(UserActionType.AutoStartOnlineLocation).On);
            Assert.Equal(Resources.ViewUserActionSwitchableOff, Top(UserActionType.AutoStartOnlineLocation).Subname);
        }

        [Theory]
        [InlineData(UserActionType.ReadDTC, UserActionType.None)]
        [InlineData(UserActionType.OnlineLocation, UserActionType.None)]
        [InlineData(UserActionType.Activations, UserActionType.None)]
        [InlineData(UserActionType.LogCAN, UserActionType.LogAllCAN250)]
        public void ActionNeedingARoleAnswersNoRoleWithoutInternetAndNeverRuns(UserActionType type, UserActionType childType)
        {
            var internetRequired = 0;
            server.InternetConnectionRequired += () => internetRequired++;

            RunAction(type, childType);

            // Waits up to 100 × 50 ms = 5 s for a first event, then 100 ms more, so an extra event
            // raised late still shows in the comparison.
            for (int i = 0; i < 100 && raised.Count == 0; i++)
                Thread.Sleep(50);
            Thread.Sleep(100);
            var action = childType == UserActionType.None ? type : childType;
            // With the network off, the verified flag must arrive as False, and no Run may follow.
            Assert.Equal(new[] { "NoRoleToRun " + action + " False" }, raised);
            // One attempt must cause exactly one InternetConnectionRequired from the server.
            Assert.Equal(1, internetRequired);
        }

        [Fact]
        public void ActionNeedingNoRoleRunsAndAParentSelectsItsChildWhichRuns()
        {
            // ScanSpeed needs no role, Configuration is a parent and so selects its child, and
            // TemperatureUnit is run through its parent's index; the assertion has no wait, so all
            // three events must be raised before each RunAction returns.
            RunAction(UserActionType.ScanSpeed);
            RunAction(UserActionType.Configuration);
            RunAction(UserActionType.Configuration, UserActionType.TemperatureUnit);

            Assert.Equal(new[] { "Run ScanSpeed", "SelectChild Configuration", "Run TemperatureUnit" }, raised);
        }
    }
}
