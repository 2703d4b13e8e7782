#:project ../src/QuickLogout
// The game's part: loads ServerManager, then QuickLogout.
BepInEx.Bootstrap.Chainloader.Start(typeof(ServerManager.ServerManagerPlugin), typeof(QuickLogout.Plugin));
