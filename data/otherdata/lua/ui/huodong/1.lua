-- Activity 1's UI script: the server runs it when the activity opens (r2c_runscript,
-- MSG_RUN_SCRIPT_EVENT_ACTIVITY_LUA, id 1); it tells the player in the message queue.
IcUILua.ShowSysMessage("The arena is open.")
