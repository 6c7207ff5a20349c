-- The task dialog text: the UI sets the do-type (1 accept, 2 hand in, 3 progress) and the task id.
local doType, taskId = IcUILua.dy_GetNpcTalkType()
local texts = {
    [1] = { "Go and see the Elder.", "The Elder is waiting.", "Talk to the Elder." },
    [2] = { "Wolves roam the fields.", "Well hunted.", "Hunt five wolves." },
    [3] = { "Bring me two Elf Tears.", "Thank you.", "Collect two Elf Tears." },
}
local t = texts[taskId]
if t ~= nil and t[doType] ~= nil then
    IcUILua.dy_SetNpcTalkInfo(taskId, t[doType])
end
