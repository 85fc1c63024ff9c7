/*
 * Names the voice commands available to the UI, such as drawing tools, call controls, audio,
 * navigation and sort options. Values are implicit from 0, so reordering or inserting members
 * changes the numbers of the ones after them.
 */
using Scope.Core;
using Scope.UI;

namespace Scope.RemoteAR.VoiceCommands
{
	public enum AvailableVoiceCommands
	{
		ERASER,
		CLEAR_ALL,
		DELETE,
		SETTINGS,
		SHOW_TOUR,
		SCREEN_SWITCHER,
		SEE_VIEWS,
		ADD_VIEW,
		PRECISION_MODE,
		FREEZE,
		TOOL_PICKER,
		DRAW_TOOL,
		HIGHLIGHT_TOOL,
		ARROW_TOOL,
		MOVE_TOOL,
		SELECT_TOOL,
		SCALE,
		INCREASE,
		DECREASE,
		VIDEO_QUALITY,
		MUTE_AUDIO,
		UNMUTE_AUDIO,
		HANG_UP,
		END_CALL,
		CONTACT_LIST,
		GO_BACK,
		LOW_BANDWIDTH_MODE,
		SEND_LOGS,
		INVITE_GUEST,
		SEARCH,
		AR_VIEW,
		SWITCH_COMPANY,
		LOG_OUT,
		ADDITIONAL_COMMENTS,
		EMAIL,
		PASSWORD,
		CONTACT_SORTING,
		SCENARIO_SORTING
	}
}
