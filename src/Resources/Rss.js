// Client script of the RSS admin panel.

// Asks before a feed is deleted; the delete postback goes on only when the user agrees.
function rssConfirmDelete(message) {
    return confirm(message);
}
